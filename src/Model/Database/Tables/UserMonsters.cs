/*
 * Table class for the user_monsters table; it adds no queries of its own.
 */
namespace App.Model.Database.Tables
{
	[Table("user_monsters")]
	public class UserMonsters : AbstractTable
	{
	}
}
