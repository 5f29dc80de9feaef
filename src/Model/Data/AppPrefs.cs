/*
 * Wraps Unity's PlayerPrefs with typed getters and setters for sound and animation toggles, a
 * database path, a first-battle flag, two bonus timestamps and an iOS release flag. Each value is
 * stored under the name of a Keys member, so renaming a member makes earlier saved values
 * unreachable. Toggles are stored as ints through YesNo, and timestamps as strings parsed back to
 * long. Sync calls PlayerPrefs.Save to write pending changes.
 */
using UnityEngine;

namespace App.Model.Data
{
	public class AppPrefs
	{
		public enum Keys {
			SoundBGM,
			SoundSE,
			SkipAnimation,

			DatabasePath,
		
			FirstBattle,

			GainLoginBonusTimestamp,
			GainOneDayBonusTimestamp,
			ReleasedIOS
		}
		/// <summary>
		/// No is stored as 0 and Yes as 1, so reordering these members changes how saved values
		/// read back.
		/// </summary>
		public enum YesNo : int {
			No,
			Yes
		}

		public static void SaveSoundBGM(YesNo value){
			PlayerPrefs.SetInt(Keys.SoundBGM.ToString(), (int)value);
		}
		public static YesNo GetSoundBGM(){
			// Music defaults to Yes when nothing is saved, as sound effects do below; skipping
			// animation defaults to No.
			return (YesNo) PlayerPrefs.GetInt(Keys.SoundBGM.ToString(), (int)YesNo.Yes);
		}

		public static void SaveSoundSE(YesNo value){
			PlayerPrefs.SetInt(Keys.SoundSE.ToString(), (int)value);
		}
		public static YesNo GetSoundSE(){
			return (YesNo) PlayerPrefs.GetInt(Keys.SoundSE.ToString(), (int)YesNo.Yes);
		}

		public static void SaveSkipAnimation(YesNo value){
			PlayerPrefs.SetInt(Keys.SkipAnimation.ToString(), (int)value);
		}
		public static YesNo GetSkipAnimation(){
			return (YesNo) PlayerPrefs.GetInt(Keys.SkipAnimation.ToString(), (int)YesNo.No);
		}

		public static void SaveDatabasePath(string path){
			PlayerPrefs.SetString(Keys.DatabasePath.ToString(), path);
		}
		public static string GetDatabasePath(){
			// Returns null when no path has been saved.
			return PlayerPrefs.GetString(Keys.DatabasePath.ToString(), null);
		}
		
		public static void DoneBattle()
		{
			PlayerPrefs.SetInt(Keys.FirstBattle.ToString(), 1);
		}
		public static bool IsFirstBattle()
		{
			// The default of 0 reports a first battle until DoneBattle writes 1.
			var val = PlayerPrefs.GetInt(Keys.FirstBattle.ToString(), 0);
			return (val == 0 ? true : false);
		}

		public static void RecordLoginBonusTimestamp()
		{
			var timestamp = Utils.GetTimestamp();
			// PlayerPrefs has no long setter, so the timestamp is kept as its decimal string.
			PlayerPrefs.SetString(Keys.GainLoginBonusTimestamp.ToString(), timestamp.ToString());
		}
		public static long GetLoginBonusTimestamp()
		{
			var val = PlayerPrefs.GetString(Keys.GainLoginBonusTimestamp.ToString(), "0");
			// Returns 0 when nothing was recorded; long.Parse throws if the stored string is not a
			// number.
			return long.Parse(val);
		}
		
		public static void RecordOneDayBonusTimestamp()
		{
			var timestamp = Utils.GetTimestamp();
			PlayerPrefs.SetString(Keys.GainOneDayBonusTimestamp.ToString(), timestamp.ToString());
		}
		public static long GetOneDayBonusTimeStamp()
		{
			var val = PlayerPrefs.GetString(Keys.GainOneDayBonusTimestamp.ToString(), "0");
			return long.Parse(val);
		}

		public static bool IsReleasedIOS()
		{
			return PlayerPrefs.GetInt(Keys.ReleasedIOS.ToString(), 0) == 1;
		}
		public static void ReleasedIOS()
		{
			PlayerPrefs.SetInt(Keys.ReleasedIOS.ToString(), 1);
		}

		public static void Sync()
		{
			PlayerPrefs.Save();
		}
	}
}
