/*
 * Untyped counterpart of transactional persistence: insert, delete and update take object, while
 * Find and Count choose their type per call.
 */
using System.Collections.Generic;
using System.Data;

namespace Galtalix.Data.Repository
{
	public interface ITxObjectDataPersistence 
		:	System.IDisposable
	{
		object Insert(object instance);
		bool Delete(object instance);
		bool Update(object instance);
		IEnumerable<TData> Find<TData>(IAssignRepositoryFilter filter)
			where TData : class, new();

		/// <summary>
		/// Returns int, unlike the long-valued counts declared in IDataCount.
		/// </summary>
		int  Count<TData>(IAssignRepositoryFilter filter)
			where TData : class,new();

		void BeginTransaction();
		void Commit();
		void Rollback();

		IDbTransaction Tx { get; set; }
		bool EnforceInsertIdentity { get; set; }
	}
}
