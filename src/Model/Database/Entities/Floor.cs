/*
 * Builds a floor from its master row; equipment_ids becomes a list of ids that both treasure
 * methods look up in the Equipments table, one query per id.
 */
using System.Collections.Generic;
using System.Linq;
using App.Model.Data;
using App.Model.Database.Tables;

namespace App.Model.Database.Entities
{
	/// <summary>
	/// A dungeon floor (master data): its cards, its battle stages and the equipment its treasure
	/// gives.
	/// </summary>
	public class Floor : AbstractEntity
	{
		public int Step;
		public string Name;
		public FloorCards Cards;
		public int StageId;
		public int BossStageId;
		/// <summary>
		/// Initialized so a Floor made with the parameterless constructor has an empty list.
		/// </summary>
		public List<int> EquipmentIds = new List<int>();

		public Floor()
		{
		}

		public Floor(DataRow row) : base(row)
		{
			Step = Int(row, "step");
			Name = Text(row, "name");
			Cards = new FloorCards(Text(row, "cards"));
			StageId = Int(row, "stage_id");
			BossStageId = Int(row, "boss_stage_id");
			EquipmentIds = Ids(row, "equipment_ids");
		}

		public Equipment GetRandomEquipment()
		{
			// Random.Range with ints excludes the upper bound, giving an index from 0 to Count-1;
			// an empty list makes Range(0, 0) return 0 and the indexer throw.
			var id = EquipmentIds[UnityEngine.Random.Range(0, EquipmentIds.Count)];
			return new Equipments().FindById<Equipment>(id);
		}

		public string[] GetAvailableTreasureNames()
		{
			var table = new Equipments();
			// One FindById per id, in list order, so a repeated id gives its name twice.
			return EquipmentIds.Select(id => table.FindById<Equipment>(id).Name).ToArray();
		}
	}
}
