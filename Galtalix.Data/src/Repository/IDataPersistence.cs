/*
 * Declares insert, delete and update for a class type with a parameterless constructor.
 */
namespace Galtalix.Data.Repository
{
	public interface IDataPersistence<TData>
		where TData : class, new()
	{
		TData	Insert(TData instance);
		bool	Delete(TData instance);
		bool	Update(TData instance);
	}
}
