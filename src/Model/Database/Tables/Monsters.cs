/*
 * Table class for the monsters table; it adds no queries of its own.
 */
namespace App.Model.Database.Tables
{
	[Table("monsters")]
	public class Monsters : AbstractTable
	{
	}
}
