/*
 * Gives every stage row that has the given stage_id, as a list in id order.
 */
using System.Collections.Generic;
using App.Model.Database.Entities;

namespace App.Model.Database.Tables
{
	[Table("stages")]
	public class Stages : AbstractTable
	{
		public List<Stage> FindListByStageId(int stageId)
		{
			// Without the order by, the stages of one stage_id would come back in no set order.
			var query = "select * from " + TableName + " where stage_id = :stage_id order by id";
			return FindList<Stage>(query, new Dictionary<string, object> {{"stage_id", stageId}});
		}
	}
}
