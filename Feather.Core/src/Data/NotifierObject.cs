using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
namespace Feather.Core.Data
{
    /// <summary>
    /// 알림 발생을 위한 정의자
    /// </summary>
    [Serializable]
    public abstract class NotifierObject : CoreObject, INotifyPropertyChanged
    {
        #region 멤버 변수 선언부

        /// <summary>
        /// The event field is excluded from binary serialization, so subscribers are not carried
        /// along and are lost after deserialization.
        /// </summary>
        [field: NonSerialized]
        private event PropertyChangedEventHandler __pce;
        #endregion

        #region 라이프 사이클 선언부

        protected NotifierObject()
        {}

        protected NotifierObject(CoreObject obj)
            : base(obj)
        {}
        #endregion

        #region 메서드 선언부

        /// <summary>
        /// 대상 프로퍼티에 대하여,<see cref="INotifyPropertyChanged.PropertyChanged"/> 알림 이벤트를 발생 시킵니다.
        /// </summary>
        /// <typeparam name="T">대상 타입 정의자</typeparam>
        /// <param name="expression">표현식</param>
        /// <returns>현재 인스턴스</returns>
        protected internal NotifierObject Notify<T>(Expression<Func<T, object>> expression)
            where T : INotifyPropertyChanged
        {
            var me   = expression.Body as MemberExpression;
            // A value-type property in an Expression<Func<T, object>> is wrapped in a Convert
            // node; unwrapping it reaches the member.
            if (null == me)
            {
                var ue = expression.Body as UnaryExpression;
                me = ue.Operand as MemberExpression;
            }
            // An expression that is neither a member access nor a wrapped member access leaves me
            // as null and throws here.
            var info = me.Member;
            var exec = __pce;

            if (MemberTypes.Property == info.MemberType)
            {
                if (null != exec)
                {
                    foreach (var d in exec.GetInvocationList())
                    {
                        // Each handler is called separately and its exceptions are swallowed, so
                        // one failing subscriber does not stop the others.
                        try { d.DynamicInvoke(this, new PropertyChangedEventArgs(info.Name)); }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// 대상 프로퍼티에 대하여,<see cref="INotifyPropertyChanged.PropertyChanged"/> 알림 이벤트와 함께 설정 또는 참조값을 제어합니다.
        /// </summary>
        /// <typeparam name="T">대상 타입 정의자</typeparam>
        /// <param name="key">스토리지 키</param>
        /// <param name="new">새 값</param>
        /// <param name="expr">표현식</param>
        /// <returns>현재 인스턴스</returns>
        protected internal NotifierObject SetValue<T>(string key, object @new, Expression<Func<T, object>> expr)
            where T : INotifyPropertyChanged
        {
            var old = Storage.Get<object>(key);
            // Equal values raise no event: two nulls, the same reference, or old.Equals(new) being
            // true.
            if (old == @new || (null != old && old.Equals(@new))) return this;

            Storage.Set(key, @new);
            Notify(expr);
            return this;
        }
        #endregion

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { __pce += value; }
            remove { __pce -= value; }
        }
    }
}
