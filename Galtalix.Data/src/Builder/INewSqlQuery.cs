/*
 * Creates a SqlQuery, optionally from an instance and a collect flag.
 */
namespace Galtalix.Data.Builder {
	public interface INewSqlQuery {
		SqlQuery NewSqlQuery(object instance = null, bool collect = false);
	}
}
