/*
 * ScriptableObject asset holding serialized on/off flags for music and sound effects.
 */
using UnityEngine;

namespace App.Model.Data
{
	[System.Serializable]
	public class AppSettings : ScriptableObject
	{
		public bool SoundBGM;
		public bool SoundSE;
	}
}
