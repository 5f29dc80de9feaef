/*
 * Table class for the equipments table; it adds no queries of its own.
 */
namespace App.Model.Database.Tables
{
	[Table("equipments")]
	public class Equipments : AbstractTable
	{
	}
}
