/*
 * Declares a filter that takes an object of class type T and returns a T.
 */
namespace Catalog.Service
{
    public interface IApplyFilter<T> where T : class
    {
        T ApplyFilter(T obj);
    }
}
