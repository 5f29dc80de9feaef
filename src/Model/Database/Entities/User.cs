/*
 * Maps the user table row to fields and back: the row constructor reads each column by name, and
 * ToDictionary returns the same columns, without id, for AbstractTable.Save to insert or update.
 */
using System.Collections.Generic;

namespace App.Model.Database.Entities
{
	/// <summary>
	/// The player's row: HP, floor, extra points earned and assigned, and what is equipped.
	/// </summary>
	public class User : AbstractEntity
	{
		public int HP;
		public int CurrentFloor;
		public int ExtraPoint;
		public int HPExtra;
		public int AtkExtra;
		public int DefExtra;
		public int WeaponId;
		public int ProtectorId;
		public int AvatarId;

		/// <summary>
		/// Used by UserDataManager.Setup for a new user, whose RowID of 0 makes Save insert it.
		/// </summary>
		public User()
		{
		}

		public User(DataRow row) : base(row)
		{
			HP = Int(row, "hp");
			CurrentFloor = Int(row, "current_floor");
			ExtraPoint = Int(row, "extra_point");
			HPExtra = Int(row, "hp_extra");
			AtkExtra = Int(row, "atk_extra");
			DefExtra = Int(row, "def_extra");
			WeaponId = Int(row, "weapon_id");
			ProtectorId = Int(row, "protector_id");
			AvatarId = Int(row, "avatar_id");
		}

		/// <summary>
		/// Keys must be the table's column names, since Save builds its insert or update statement
		/// and parameters from them.
		/// </summary>
		public override Dictionary<string, object> ToDictionary()
		{
			return new Dictionary<string, object> {
				{"hp", HP}, {"current_floor", CurrentFloor}, {"extra_point", ExtraPoint},
				{"hp_extra", HPExtra}, {"atk_extra", AtkExtra}, {"def_extra", DefExtra},
				{"weapon_id", WeaponId}, {"protector_id", ProtectorId}, {"avatar_id", AvatarId}
			};
		}
	}
}
