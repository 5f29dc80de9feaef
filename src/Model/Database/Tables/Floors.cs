/*
 * Finds a single floor by its step number, through the query helpers this class inherits.
 */
using System.Collections.Generic;
using App.Model.Database.Entities;

namespace App.Model.Database.Tables
{
	[Table("floors")]
	public class Floors : AbstractTable
	{
		public Floor FindByStep(int step)
		{
			// The dictionary key "step" matches the :step placeholder in this query.
			var query = "select * from " + TableName + " where step = :step";
			return First<Floor>(query, new Dictionary<string, object> {{"step", step}});
		}
	}
}
