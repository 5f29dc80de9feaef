using UnityEngine;

namespace App.Model.Database.Entities
{
	/// <summary>
	/// An avatar (master data): the player's look in battle and on the menus.
	/// </summary>
	public class Avatar : AbstractEntity
	{
		public string Name;
		public string Resource;

		public Avatar(DataRow row) : base(row)
		{
			Name = Text(row, "name");
			Resource = Text(row, "resource");
		}

		public RuntimeAnimatorController MoveAnimator()
		{
			return Resources.Load<RuntimeAnimatorController>("Animations/Avatars/" + Resource);
		}

		public Sprite Icon()
		{
			return Resources.Load<Sprite>("Sprites/Avatars/" + Resource);
		}

		public Sprite Face()
		{
			return Resources.Load<Sprite>("Sprites/Faces/" + Resource);
		}
	}
}
