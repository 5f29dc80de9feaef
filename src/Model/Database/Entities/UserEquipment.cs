/*
 * Links the player to an owned equipment id; UserDataManager.Setup turns every saved row into its
 * Equipment through MasterData, which queries once and caches.
 */
using System.Collections.Generic;
using App.Model.Database.Tables;

namespace App.Model.Database.Entities
{
	/// <summary>
	/// A piece of equipment the player owns.
	/// </summary>
	public class UserEquipment : AbstractEntity
	{
		public int EquipmentId;
		private Equipment masterData;

		public UserEquipment()
		{
		}

		public UserEquipment(DataRow row) : base(row)
		{
			EquipmentId = Int(row, "equipment_id");
		}

		public Equipment MasterData
		{
			// The cache ignores later changes to EquipmentId; a null result is queried again on
			// the next read.
			get { return masterData ?? (masterData = new Equipments().FindById<Equipment>(EquipmentId)); }
		}

		public override Dictionary<string, object> ToDictionary()
		{
			return new Dictionary<string, object> {{"equipment_id", EquipmentId}};
		}
	}
}
