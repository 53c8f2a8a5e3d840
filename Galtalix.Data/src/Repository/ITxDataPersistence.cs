/*
 * Adds transaction control, an assignable IDbTransaction and an EnforceInsertIdentity switch to
 * typed persistence.
 */
using System.Data;

namespace Galtalix.Data.Repository
{
	public interface ITxDataPersistence<TData> 
		:	IDataPersistence<TData>
		,	System.IDisposable
		where TData : class, new() 
	{
		void BeginTransaction();
		void Commit();
		void Rollback();

		IDbTransaction  Tx						{ get; set; } 
		bool			EnforceInsertIdentity	{ get; set; }
	}
}
