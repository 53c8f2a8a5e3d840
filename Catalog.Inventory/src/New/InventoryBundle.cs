/*
 * Read-only wrapper over a sequence of inventories, passed to New.InventoryBuilder and returned by
 * New.InventoryResolver. Items and enumeration both expose the sequence given to the constructor,
 * without copying it.
 */
namespace Catalog.Inventory.New
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// 카탈로그 재고정보를 나타냅니다.
    /// </summary>
    [Serializable]
    public sealed class InventoryBundle : IEnumerable<Inventory>
    {
        #region 지역변수...

        private readonly IEnumerable<Inventory> __coll;

        #endregion

        //
        //
        #region 생성자...

        public InventoryBundle() { }
        public InventoryBundle(IEnumerable<Inventory> coll)
        {
            // A null sequence becomes an empty array. The parameterless constructor leaves the
            // field null, and Items then returns null.
            __coll = coll  ?? new Inventory[0];
        }

        #endregion

        #region 개체 속성...

        /// <summary>
        /// 재고 목록을 가져옵니다.
        /// </summary>
        public IEnumerable<Inventory> Items
        {
            get { return __coll; }
        }

        #endregion

        #region IEnumerable<Inventory> 멤버 구현

        public IEnumerator<Inventory> GetEnumerator()
        {
            return __coll.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
