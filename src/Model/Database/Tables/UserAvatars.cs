/*
 * Table class for the user_avatars table; it adds no queries of its own.
 */
namespace App.Model.Database.Tables
{
	[Table("user_avatars")]
	public class UserAvatars : AbstractTable
	{
	}
}
