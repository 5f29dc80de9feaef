/*
 * Table class for the user_equipments table; it adds no queries of its own.
 */
namespace App.Model.Database.Tables
{
	[Table("user_equipments")]
	public class UserEquipments : AbstractTable
	{
	}
}
