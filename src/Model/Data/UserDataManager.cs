/*
 * The player's save data: the user's row and the rows that belong to it (owned equipment, items,
 * avatars, monster records). Changes to HP, points and what is equipped stay in memory until
 * Sync writes them; the floor is written as it changes, and items, avatars and monster records as
 * they are added. Treasure found on a floor is temporary until SyncTemporary makes it the player's.
 */
using System.Collections.Generic;
using System.Linq;
using App.Model.Database.Entities;
using App.Model.Database.Tables;
using UnityEngine;

namespace App.Model.Data
{
	public class UserDataManager
	{
		public enum EquipmentReason
		{
			Ok,
			ReachLimit,
			AlreadyHave
		}

		public const int BaseHP = 100;
		public const int HPPerExtra = 10;
		public const int EquipmentLimit = 6;
		public const int FirstAvatarId = 1;

		private static UserDataManager instance;

		private string dataPath;
		private User user;
		private Avatar equipAvatar;
		private List<Equipment> equipments;
		private List<Equipment> temporaryEquipments = new List<Equipment>();
		private List<UserItem> items;
		private List<UserAvatar> avatars;
		private List<UserMonster> monsterRecords;

		private UserDataManager()
		{
		}

		/// <summary>
		/// The save data opens on first use, and again when the engine's data folder has changed.
		/// </summary>
		public static UserDataManager GetInstance()
		{
			if (instance == null)
			{
				instance = new UserDataManager();
			}
			instance.Setup();
			return instance;
		}

		/// <summary>
		/// Opens the save data, making the user (with the first avatar) on first start; once open for
		/// the engine's data folder, what is in memory is kept.
		/// </summary>
		public void Setup()
		{
			if (user != null && dataPath == Application.persistentDataPath)
			{
				return;
			}
			var users = new Users();
			dataPath = Application.persistentDataPath;
			user = users.Find();
			if (user == null)
			{
				user = new User { HP = BaseHP, CurrentFloor = 1, AvatarId = FirstAvatarId };
				users.Save(user);
				new UserAvatars().Save(new UserAvatar { AvatarId = FirstAvatarId });
			}
			equipAvatar = null;
			equipments = new UserEquipments().FindAll<UserEquipment>().Select(e => e.MasterData).ToList();
			temporaryEquipments.Clear();
			items = new UserItems().FindAll<UserItem>();
			avatars = new UserAvatars().FindAll<UserAvatar>();
			monsterRecords = new UserMonsters().FindAll<UserMonster>();
		}

		/// <summary>
		/// Writes HP, floor, points and what is equipped to the save file.
		/// </summary>
		public void Sync()
		{
			new Users().Save(user);
		}

		/// <summary>
		/// Makes the treasure found on this run the player's, then syncs.
		/// </summary>
		public void SyncTemporary()
		{
			var table = new UserEquipments();
			foreach (var equipment in temporaryEquipments)
			{
				table.Save(new UserEquipment { EquipmentId = equipment.RowID });
				equipments.Add(equipment);
			}
			temporaryEquipments.Clear();
			Sync();
		}

		/// <summary>
		/// Drops the treasure not yet synced.
		/// </summary>
		public void ClearTemporary()
		{
			temporaryEquipments.Clear();
		}

		#region Status
		public int HP
		{
			get { return user.HP; }
			set { user.HP = value; }
		}

		public int MaxHP
		{
			get { return BaseHP + user.HPExtra * HPPerExtra; }
		}

		public int CurrentFloor
		{
			get { return user.CurrentFloor; }
			set { user.CurrentFloor = value; Sync(); }
		}

		public int HPExtra { get { return user.HPExtra; } }
		public int AtkExtra { get { return user.AtkExtra; } }
		public int DefExtra { get { return user.DefExtra; } }

		public int AtkTotal
		{
			get { return user.AtkExtra + (Weapon == null ? 0 : Weapon.ATK); }
		}

		public int DefTotal
		{
			get { return user.DefExtra + (Protector == null ? 0 : Protector.DEF); }
		}

		/// <summary>
		/// Every point earned, assigned or not.
		/// </summary>
		public int ExtraPoint
		{
			get { return user.ExtraPoint; }
		}

		public int UnAssignExtraPoint
		{
			get { return user.ExtraPoint - user.HPExtra - user.AtkExtra - user.DefExtra; }
		}

		public bool CanAssignExtra()
		{
			return UnAssignExtraPoint > 0;
		}

		public void AddExtraPoint(int point)
		{
			user.ExtraPoint += point;
		}

		/// <summary>
		/// Assigns up to the free points; a negative value gives points back, down to none assigned.
		/// </summary>
		public void AssignHPExtra(int point)
		{
			user.HPExtra += Assignable(user.HPExtra, point);
			if (user.HP > MaxHP)
			{
				user.HP = MaxHP;
			}
		}

		public void AssignATKExtra(int point)
		{
			user.AtkExtra += Assignable(user.AtkExtra, point);
		}

		public void AssignDEFExtra(int point)
		{
			user.DefExtra += Assignable(user.DefExtra, point);
		}

		private int Assignable(int assigned, int point)
		{
			return Mathf.Clamp(point, -assigned, UnAssignExtraPoint);
		}
		#endregion

		#region Equipment
		public Equipment Weapon
		{
			get { return equipments.Find(e => e.RowID == user.WeaponId); }
		}

		public Equipment Protector
		{
			get { return equipments.Find(e => e.RowID == user.ProtectorId); }
		}

		/// <summary>
		/// Equips an owned piece as weapon or protector by its Kind.
		/// </summary>
		public void Equip(Equipment equipment)
		{
			if (equipment.Type == Equipment.Kind.Weapon)
			{
				user.WeaponId = equipment.RowID;
			}
			else
			{
				user.ProtectorId = equipment.RowID;
			}
		}

		/// <summary>
		/// The equipment the player owns, in the order it was got.
		/// </summary>
		public List<Equipment> Equipments
		{
			get { return equipments; }
		}

		public bool HasEquipment
		{
			get { return equipments.Count > 0; }
		}

		public EquipmentReason CanGetEquipment(Equipment equipment)
		{
			if (equipments.Concat(temporaryEquipments).Any(e => e.RowID == equipment.RowID))
			{
				return EquipmentReason.AlreadyHave;
			}
			if (equipments.Count + temporaryEquipments.Count >= EquipmentLimit)
			{
				return EquipmentReason.ReachLimit;
			}
			return EquipmentReason.Ok;
		}

		public void AddTemporaryEquipment(Equipment equipment)
		{
			temporaryEquipments.Add(equipment);
		}
		#endregion

		#region Items
		/// <summary>
		/// The items the player holds one or more of.
		/// </summary>
		public List<UserItem> Items
		{
			get { return items.Where(i => i.Count > 0).ToList(); }
		}

		public bool HasItems
		{
			get { return items.Any(i => i.Count > 0); }
		}

		public void AddItem(Item item, int count)
		{
			var userItem = items.Find(i => i.ItemId == item.RowID);
			if (userItem == null)
			{
				userItem = new UserItem { ItemId = item.RowID };
				items.Add(userItem);
			}
			userItem.Count += count;
			new UserItems().Save(userItem);
		}

		/// <summary>
		/// Uses one up; false when the player holds none. Its effect is the caller's.
		/// </summary>
		public bool UseItem(Item item)
		{
			var userItem = items.Find(i => i.ItemId == item.RowID);
			if (userItem == null || userItem.Count <= 0)
			{
				return false;
			}
			userItem.Count--;
			new UserItems().Save(userItem);
			return true;
		}
		#endregion

		#region Avatars
		public Avatar EquipAvatar
		{
			get
			{
				if (equipAvatar == null || equipAvatar.RowID != user.AvatarId)
				{
					equipAvatar = new Avatars().FindById<Avatar>(user.AvatarId);
				}
				return equipAvatar;
			}
			set { user.AvatarId = value.RowID; }
		}

		public List<UserAvatar> Avatars
		{
			get { return avatars; }
		}

		public bool HasAvatar(int avatarId)
		{
			return avatars.Exists(a => a.AvatarId == avatarId);
		}

		/// <summary>
		/// Gives the player the avatar (once), equipping it when asked.
		/// </summary>
		public UserAvatar AddAvatar(int avatarId, bool equip)
		{
			var userAvatar = avatars.Find(a => a.AvatarId == avatarId);
			if (userAvatar == null)
			{
				userAvatar = new UserAvatar { AvatarId = avatarId };
				new UserAvatars().Save(userAvatar);
				avatars.Add(userAvatar);
			}
			if (equip)
			{
				user.AvatarId = avatarId;
			}
			return userAvatar;
		}
		#endregion

		#region Monsters
		/// <summary>
		/// The monsters the player has beaten, with how many times.
		/// </summary>
		public List<UserMonster> MonsterRecords
		{
			get { return monsterRecords; }
		}

		public void AddMonsterRecord(Monster monster)
		{
			var record = monsterRecords.Find(m => m.MonsterId == monster.RowID);
			if (record == null)
			{
				record = new UserMonster { MonsterId = monster.RowID };
				monsterRecords.Add(record);
			}
			record.Count++;
			new UserMonsters().Save(record);
		}
		#endregion
	}
}
