using UnityEngine;

namespace App.Model.Database.Entities
{
	/// <summary>
	/// An item (master data): a potion restores Cure HP when used.
	/// </summary>
	public class Item : AbstractEntity
	{
		public string Name;
		public int Cure;
		public string Resource;

		public Item(DataRow row) : base(row)
		{
			Name = Text(row, "name");
			Cure = Int(row, "cure");
			Resource = Text(row, "resource");
		}

		public Sprite Icon()
		{
			return Resources.Load<Sprite>("Sprites/Items/" + Resource);
		}
	}
}
