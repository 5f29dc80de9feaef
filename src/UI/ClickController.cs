/*
 * Plays a configured sound effect on single clicks of an interactable, enabled Button or Toggle;
 * the pointer-down handler decides whether the element can sound, and the click handler reads that
 * decision.
 */
using UnityEngine;
using App.Model;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using App.Extensions;
using App.Model.Sound;

namespace App.UI
{
	public class ClickController : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerClickHandler
	{
		public SE SEType;
		private bool soundable;

		public void OnPointerClick(PointerEventData eventData)
		{
			//1回だけならさせる
			if (eventData.clickCount == 1)
			{
				if (this.soundable)
				{
					SEManager.Instance.Play(this.SEType);
				}
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			// Button is checked first; an object with neither a Button nor a Toggle never sounds.
			var button = this.gameObject.GetComponent<Button>();
			//Buttonじゃないなら、Toggleを調べる
			if (button == null)
			{
				var toggle = this.gameObject.GetComponent<Toggle>();
				if (toggle == null)
				{
					soundable = false;
					return;
				}
				else
				{
					soundable = toggle.IsInteractable() && toggle.enabled;
				}
			}
			else
			{
				soundable = button.IsInteractable() && button.enabled;
			}
		}
	}
}
