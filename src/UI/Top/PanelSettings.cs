/*
 * Slides the settings panel in and out and saves the music and sound-effect switches to AppPrefs.
 * Start sets the toggles from the saved prefs. Show records the panel's current Y before sliding
 * to the end marker, and Hide slides back to that Y, so Hide relies on an earlier Show. Show also
 * raises the screen cover, whose tap hides the panel. The music toggle also starts or stops the
 * top music at once.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Extensions;
using App.Model.Sound;
using App.Model.Data;
using App.Observal;

namespace App.UI.Top
{
public class PanelSettings : MonoBehaviour
{
	public Toggle TriggerBGM;
	public Toggle TriggerSE;
	public ScreenCover Cover;
	
	/// <summary>
	/// Stays 0 until Show first records it.
	/// </summary>
	private float restorePositionY;
	
	[SerializeField]
	private GameObject endMarker;
	
	private bool isShow;
	
	public bool IsShow {
		get {
			return isShow;
		}
	}
	
	void Awake ()
	{
	
	}
	
	// Use this for initialization
	void Start ()
	{
		TriggerBGM.isOn = AppPrefs.GetSoundBGM() == AppPrefs.YesNo.Yes;
		TriggerSE.isOn = AppPrefs.GetSoundSE() == AppPrefs.YesNo.Yes;	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void Show()
	{
		isShow = true;
		
		restorePositionY = gameObject.transform.localPosition.y;
		NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.ShowScreenCover, gameObject, (System.Action) Hide));
		ITweenAdapter.Instance.SlideIn(this.gameObject, endMarker.transform.localPosition, null);
	}
	
	public void Hide()
	{
		isShow = false;
		ITweenAdapter.Instance.SlideIn(this.gameObject, new Vector3(gameObject.transform.localPosition.x, restorePositionY), null);
	}
	
	public void OnTapClose()
	{
		Cover.OnTapView();
		Hide();
	}
	
	public void OnChangeToggleBGM()
	{
		bool yes = TriggerBGM.isOn;
		AppPrefs.SaveSoundBGM((yes == false ? AppPrefs.YesNo.No : AppPrefs.YesNo.Yes));
		if(yes) {
			BgmManager.Instance.Play(Bgm.Top.FileName());
		} else {
			BgmManager.Instance.StopImmediately();
		}
	}
	
	public void OnChangeToggleSE()
	{
		bool yes = TriggerSE.isOn;
		// Only saved here; nothing is played or stopped.
		AppPrefs.SaveSoundSE((yes == false ? AppPrefs.YesNo.No : AppPrefs.YesNo.Yes));
	}
}
}
