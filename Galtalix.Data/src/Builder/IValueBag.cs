/*
 * Add returns IValueBag, so column-value pairs can be chained.
 */
namespace Galtalix.Data.Builder {
	public interface IValueBag {
		IValueBag Add(string columnName, object value);
	}
}
