using System.Collections.Generic;
using UnityEngine;

namespace App.Model.Database.Entities
{
	/// <summary>
	/// A monster (master data). A boss drops one of its avatars.
	/// </summary>
	public class Monster : AbstractEntity
	{
		public string Name;
		public int HP;
		public int ATK;
		public int DEF;
		public float Speed;
		public bool IsBoss;
		public int DropPoint;
		public int DropAvatarRatio;
		public List<int> AvatarIds;
		public string Resource;

		public Monster(DataRow row) : base(row)
		{
			Name = Text(row, "name");
			HP = Int(row, "hp");
			ATK = Int(row, "atk");
			DEF = Int(row, "def");
			Speed = Float(row, "speed");
			IsBoss = Int(row, "is_boss") == 1;
			DropPoint = Int(row, "drop_point");
			DropAvatarRatio = Int(row, "drop_avatar_ratio");
			AvatarIds = Ids(row, "avatar_ids");
			Resource = Text(row, "resource");
		}

		/// <summary>
		/// Its prefab under Resources.
		/// </summary>
		public string ResourcePath
		{
			get { return "Prefabs/Monsters/" + Resource; }
		}

		/// <summary>
		/// The id of one of its avatars, 0 when it has none.
		/// </summary>
		public int RandomOneAvatar()
		{
			if (AvatarIds.Count == 0)
			{
				return 0;
			}
			return AvatarIds[Random.Range(0, AvatarIds.Count)];
		}

		public Sprite Icon()
		{
			return Resources.Load<Sprite>("Sprites/Monsters/" + Resource);
		}
	}
}
