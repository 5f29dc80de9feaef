/*
 * Starts the top-screen background music when the scene starts.
 */
using UnityEngine;
using App.Model.Sound;
using App.Extensions;

namespace App.UI.Top
{
public class SoundController : MonoBehaviour
{
	void Awake()
	{
	}

	// Use this for initialization
	void Start () {
		BgmManager.Instance.Play(Bgm.Top.FileName());
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
}
