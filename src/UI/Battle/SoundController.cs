/*
 * Plays the battle BGM once at Start, based on the TiledMapCreator's stage id: ids 101 to 299 get
 * the boss track, and every other id gets the normal battle track.
 */
using UnityEngine;
using App.Extensions;

namespace App.UI.Battle
{
	public class SoundController : MonoBehaviour
	{
		[SerializeField]
		public TiledMapCreator mapCreator;

		void Awake()
		{
		}

		// Use this for initialization
		void Start ()
		{
			int stageId = mapCreator.CurrentStageId;
			if (stageId > 100 && stageId < 300)
			{
				BgmManager.Instance
					.Play(App.Model.Sound.Bgm.Boss.FileName());
			}
			else
			{
				BgmManager.Instance
					.Play(App.Model.Sound.Bgm.Battle.FileName());
			}
		}

		// Update is called once per frame
		void Update ()
		{
		}
	}
}
