/*
 * Lists four SQL statement kinds, visible only inside this assembly.
 */
namespace Galtalix.Data.Repository
{
	internal enum SqlCommand
	{
		Select
	,	Insert
	,	Delete
	,	Update
	}
}
