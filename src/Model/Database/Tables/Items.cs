/*
 * Table class for the items table; it adds no queries of its own.
 */
namespace App.Model.Database.Tables
{
	[Table("items")]
	public class Items : AbstractTable
	{
	}
}
