using System;

namespace Galtalix.Data.Definitions.XmlMap
{
    /// <summary>
    /// XML 맵핑 정보를 위한 기반 엔터티. 이 엔터티는 System.Xml.Serialization.IXmlSerializable을 인터페이스 구현할 필요가 없습니다. 
    /// 이 클래스는 ICloneable와 IDisposable 의 멤버를 구현하고 있습니다.
    /// </summary>
    [Serializable]
    public abstract class XMap : ICloneable, IDisposable
    {
        protected XMap()
        {
            
        }

        #region ICloneable 멤버

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #region IDisposable 멤버

        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Storage is cloned separately from the memberwise copy so that the clone and the source
        /// do not share values.
        /// </summary>
        protected virtual object Clone()
        {
            XMap clone = null;

            clone = MemberwiseClone() as XMap;
            clone.__storage = (__storage as ICloneable).Clone() as Galtalix.Core.ValueStorage;

            return clone;
        }

        /// <summary>
        /// After disposal the storage is null, so __Val in a subclass returns null.
        /// </summary>
        protected virtual void Dispose( bool disposable )
        {
            if( disposable )
            {
                if( null != __storage )
                {
                    __storage.Clear();
                    __storage = null;
                }
            }
        }

        private Galtalix.Core.ValueStorage __storage = new Galtalix.Core.ValueStorage();
        /// <summary>
        /// 데이터로써 자식 클래스에서 직접 사용
        /// </summary>
        protected Galtalix.Core.ValueStorage __Val
        {
            get
            {
                return __storage;
            }
        }
    }
}
