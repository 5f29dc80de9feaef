/*
 * Accumulates statistics in one shared instance: start and deepest floor, and counts of opened
 * panels, killed monsters, gained equipment or items and gained avatars. Every value starts at
 * zero when the instance is created. Nothing shown here resets the values, so totals carry over
 * for the life of the process unless callers overwrite them through the setters.
 */
using UnityEngine;

namespace App.Model.Data {
	public class PlayerRecord {
		private int startFloor;
		private int lastFloor;
		private int countOpenedPanel;
		private int countKillMonster;
		private int countGainEquipAndItem;
		private int countGainAvatar;

		private PlayerRecord ()
		{
			this.InitRecord();
		}

		/// <summary>
		/// Created when the type is first used; the private constructor makes this the only
		/// instance.
		/// </summary>
		private static PlayerRecord instance = new PlayerRecord ();
		public static PlayerRecord Instance
		{
			get{ return instance;}
		}

		public int StartFloor {
			get {
				return startFloor;
			}
			set {
				startFloor = value;
			}
		}
		
		public int LastFloor {
			get {
				return lastFloor;
			}
			set {
				lastFloor = value;
			}
		}

		public int CountOpenedPanel {
			get {
				return countOpenedPanel;
			}
			set {
				countOpenedPanel = value;
			}
		}

		public int CountKillMonster {
			get {
				return countKillMonster;
			}
			set {
				countKillMonster = value;
			}
		}

		public int CountGainEquipAndItem {
			get {
				return countGainEquipAndItem;
			}
			set {
				countGainEquipAndItem = value;
			}
		}

		public int CountGainAvatar {
			get {
				return countGainAvatar;
			}
			set {
				countGainAvatar = value;
			}
		}

		/// <summary>
		/// Adds any amount, including a negative one.
		/// </summary>
		public void AddOpenedPanelCount(int additional)
		{
			countOpenedPanel += additional;
		}

		public void AddKillMonsterCount()
		{
			countKillMonster++;
		}

		public void AddGainEquipAndItemCount()
		{
			countGainEquipAndItem++;
		}

		public void AddGainAvatarCount()
		{
			countGainAvatar++;
		}

		/// <summary>
		/// The first non-zero floor fixes startFloor, and lastFloor only grows: SetFloor(3),
		/// SetFloor(5), SetFloor(4) leaves start 3 and last 5. A floor of 0 leaves startFloor
		/// unset, so a later call sets it.
		/// </summary>
		public void SetFloor(int floor)
		{
			if (startFloor == 0) {
				startFloor = floor;
			}

			if (floor > lastFloor) {
				lastFloor = floor;
			}
		}


		private void InitRecord()
		{
			startFloor = lastFloor = countOpenedPanel = countKillMonster =  countGainEquipAndItem = countGainAvatar = 0;
		}
	}
}
