/*
 * Table class for the avatars table; it adds no queries of its own.
 */
namespace App.Model.Database.Tables
{
	[Table("avatars")]
	public class Avatars : AbstractTable
	{
	}
}
