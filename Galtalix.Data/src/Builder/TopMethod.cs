/*
 * default(TopMethod) is Row, since Row, not None, has value 0.
 */
namespace Galtalix.Data.Builder {
	public enum TopMethod : byte {
		Row = 0,
		Percent = 1,
		None = 2
	}
}
