/*
 * Extends the untyped transactional persistence contract with an enumerable of PersistenceResultTx
 * results.
 */
using System.Collections.Generic;

namespace Galtalix.Data.Repository {
    public interface ITxBatchPersistence
		: ITxObjectDataPersistence
		, System.IDisposable
	{
		#region Properties

		IEnumerable<PersistenceResultTx>		Results		{ get; }

		#endregion Properties

	}
}
