/*
 * Reads an equipment row into fields; the kind column is cast to Kind, and Icon loads the sprite
 * named by Resource.
 */
using UnityEngine;

namespace App.Model.Database.Entities
{
	/// <summary>
	/// A weapon (ATK) or protector (DEF) (master data).
	/// </summary>
	public class Equipment : AbstractEntity
	{
		public enum Kind
		{
			Weapon,
			Protector
		}

		public string Name;
		public Kind Type;
		public int ATK;
		public int DEF;
		public string Resource;

		public Equipment(DataRow row) : base(row)
		{
			Name = Text(row, "name");
			// Cast with no range check; any value other than Weapon's 0 makes
			// UserDataManager.Equip fill the protector slot.
			Type = (Kind) Int(row, "kind");
			ATK = Int(row, "atk");
			DEF = Int(row, "def");
			Resource = Text(row, "resource");
		}

		public Sprite Icon()
		{
			return Resources.Load<Sprite>("Sprites/Equipments/" + Resource);
		}
	}
}
