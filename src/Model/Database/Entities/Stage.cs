using System.Collections.Generic;
using App.Model.Database.Tables;

namespace App.Model.Database.Entities
{
	/// <summary>
	/// One map of a battle stage (master data) and the monsters that appear on it.
	/// </summary>
	public class Stage : AbstractEntity
	{
		public int StageId;
		public string MapPath;
		public List<int> MonsterIds;

		public Stage(DataRow row) : base(row)
		{
			StageId = Int(row, "stage_id");
			MapPath = Text(row, "map_path");
			MonsterIds = Ids(row, "monster_ids");
		}

		public Monster factoryMonster(int monsterId)
		{
			return new Monsters().FindById<Monster>(monsterId);
		}

		public Monster randomOne()
		{
			return factoryMonster(MonsterIds[UnityEngine.Random.Range(0, MonsterIds.Count)]);
		}
	}
}
