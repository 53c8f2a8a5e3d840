namespace Feather.Core
{
    /// <summary>
    /// A handler checks whether it supports an object before running it.
    /// </summary>
    public interface ITaskHandler
    {
        /// <summary>
        /// 이 핸들러가 요청을 수용할 수 있는지 알아봅니다.
        /// </summary>
        /// <param name="obj">작업에 필요한 데이터 객체</param>
        /// <returns>이 핸들러가 요청을 수용가능하다면 true, 아니면 false 입니다.</returns>
        bool Support(object obj);

        /// <summary>
        /// 핸들러를 실행합니다.
        /// </summary>
        /// <param name="obj">핸들러에 작업을 지시하는 객체</param>
        object Execute(object obj);
    }

    /// <summary>
    /// Typed form of the handler; the untyped members must still be implemented.
    /// </summary>
    public interface ITaskHandler<T, V> : ITaskHandler where T : class where V : class
    {
        bool Support(T obj);
        V Execute(T obj);
    }
}
