/*
 * Links the player to an avatar by id: only avatar_id is saved, and MasterData fetches the Avatar
 * row on first read and keeps it.
 */
using System.Collections.Generic;
using App.Model.Database.Tables;

namespace App.Model.Database.Entities
{
	/// <summary>
	/// An avatar the player has.
	/// </summary>
	public class UserAvatar : AbstractEntity
	{
		public int AvatarId;
		private Avatar masterData;

		public UserAvatar()
		{
		}

		public UserAvatar(DataRow row) : base(row)
		{
			AvatarId = Int(row, "avatar_id");
		}

		public Avatar MasterData
		{
			// After the first read the cached Avatar is returned even if AvatarId changes; a null
			// result is not cached, so it is queried again.
			get { return masterData ?? (masterData = new Avatars().FindById<Avatar>(AvatarId)); }
		}

		public override Dictionary<string, object> ToDictionary()
		{
			return new Dictionary<string, object> {{"avatar_id", AvatarId}};
		}
	}
}
