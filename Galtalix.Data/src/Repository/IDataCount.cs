/*
 * Declares two long-valued Count overloads, one unfiltered and one taking a filter.
 */
namespace Galtalix.Data.Repository
{
	public interface IDataCount
	{
		long Count();
		long Count(IAssignRepositoryFilter filter);
	}
}
