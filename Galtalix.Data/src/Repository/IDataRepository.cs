/*
 * Combines counting, disposal and typed insert, delete and update with lookups, each offered as a
 * List overload and as a Block overload taking index, maxRows and maxBlock.
 */
using System.Collections.Generic;

namespace Galtalix.Data.Repository
{
	public interface IDataRepository<TData>
		: IDataCount
		, System.IDisposable
		, IDataPersistence<TData>
		where TData : class, new() 
	{
		List<TData>			Find(IAssignRepositoryFilter filter);
		Block<TData>		Find(IAssignRepositoryFilter filter, int index, int maxRows, int maxBlock);

		List<TData>			FindAll();
		Block<TData>		FindAll(int index, int maxRows, int maxBlock);
	}
}
