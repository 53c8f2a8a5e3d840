/*
 * Defines a filter contract: one method receives a SqlQueryBuilder and returns a builder.
 */
using System.Data.SqlClient;
using Galtalix.Data.Builder;

namespace Galtalix.Data.Repository
{
	public interface IAssignRepositoryFilter
	{
		#region Methods

		SqlQueryBuilder Assign(SqlQueryBuilder builder);

		#endregion Methods
	}
}
