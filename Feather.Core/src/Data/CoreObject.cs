using System;
using System.Linq;
using System.Reflection;
using Galtalix.Core;
using Galtalix.Data.Builder;
namespace Feather.Core.Data
{
    /// <summary>
    /// 코어에 대한 모델 정의자
    /// </summary>
    [Serializable]
    public abstract class CoreObject : ICloneable, IValueBag
    {
        #region 멤버 변수 선언부

        private ValueStorage __vs = new ValueStorage();
        #endregion

        #region 라이프 사이클 선언부

        /// <summary>
        /// 초기화 하는, <see cref="CoreObject"/> 클래스의 인스턴스를 생성합니다.
        /// </summary>
        protected CoreObject()
        {}

        /// <summary>
        /// <paramref name="obj"/>에 대한 초기화 하는, <see cref="CoreObject"/> 클래스의 인스턴스를 생성합니다.
        /// </summary>
        /// <param name="obj">초기화 정보자</param>
        protected CoreObject(CoreObject obj)
        {
            // The storage is cloned rather than shared, so the new object's changes do not reach
            // the source.
            __vs = (obj.__vs as ICloneable).Clone() as ValueStorage;
        }
        #endregion

        #region ICloneable 구현부

        /// <summary>
        /// 현재 개체에 대한 복제본을 반환합니다.
        /// </summary>
        /// <returns>현재 개체에 대한 복제본</returns>
        public virtual object Clone()
        {
            // The constructor order of the reflection result is not fixed, so the copy constructor
            // is chosen by its single parameter type.
            try
            {
                // 미리 정의된 생성자 표현식 클래스를 생성 하기 위한 생성자를 찾아내고,
                // 이를 호출 하는 형태로 복제본을 생성합니다.
                return GetType().GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance).First(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsAssignableFrom(GetType())).Invoke(new object[] { this });
            }
            catch
            {}
            // 생성자 표현식 클래스이 정의된 생성자를 찾지 못한 경우,
            // 얕은 복사로 복제본을 생성하고, 스토리지는 별도로 복제합니다.
            var copy = (CoreObject)MemberwiseClone();
            copy.__vs = (__vs as ICloneable).Clone() as ValueStorage;
            return copy;
        }
        #endregion

        #region 프로퍼티 선언부

        /// <summary>
        /// 내부 스토리지에 대한 참조 값을 반환합니다.
        /// </summary>
        protected ValueStorage Storage
        {
            get { return __vs; }
        }
        #endregion


        /// <summary>
        /// Explicit implementation: each column name is stored as a storage key, which lets query
        /// results fill the object.
        /// </summary>
        IValueBag IValueBag.Add(string columnName, object value)
        {
            Storage.Set(columnName, value);
            return this;
        }
    }
}
