/*
 * Table class for the user_items table; it adds no queries of its own.
 */
namespace App.Model.Database.Tables
{
	[Table("user_items")]
	public class UserItems : AbstractTable
	{
	}
}
