/*
 * Holds a monster id and how many times it was beaten; UserDataManager.AddMonsterRecord makes the
 * row at 0 on the first win, increments Count and saves it.
 */
using System.Collections.Generic;
using App.Model.Database.Tables;

namespace App.Model.Database.Entities
{
	/// <summary>
	/// A monster the player has beaten, and how many times.
	/// </summary>
	public class UserMonster : AbstractEntity
	{
		public int MonsterId;
		public int Count;
		private Monster masterData;

		public UserMonster()
		{
		}

		public UserMonster(DataRow row) : base(row)
		{
			MonsterId = Int(row, "monster_id");
			Count = Int(row, "count");
		}

		public Monster MasterData
		{
			// Looked up once and cached; a null result is queried again on the next read.
			get { return masterData ?? (masterData = new Monsters().FindById<Monster>(MonsterId)); }
		}

		public override Dictionary<string, object> ToDictionary()
		{
			return new Dictionary<string, object> {{"monster_id", MonsterId}, {"count", Count}};
		}
	}
}
