/*
 * default(WhereRoot) is AND, since AND has value 0.
 */
namespace Galtalix.Data.Builder {
	public enum WhereRoot : int {
		AND = 0,
		OR = 1
	}
}
