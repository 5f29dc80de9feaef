/*
 * Runs the same ping-pong colour pulse as Blink, but on a Text and without scaling; Begin and End
 * are virtual so subclasses can extend them.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Extensions;

namespace App.UI
{
	public class BlinkText : MonoBehaviour
	{
		[SerializeField]
		private Text target;

		[SerializeField]
		private Color targetColor = Color.yellow;
		
		private Color originColor;
		private Color diffColor;
		
		public virtual void Begin()
		{
			if (target == null)
			{
				Debug.LogError("target image is null!!!");
				return;
			}
			originColor = target.color;
			diffColor = this.targetColor - originColor;
			ITweenAdapter.Instance
				.Run(ITweenAdapter.RunType.ValueTo,
				     gameObject,
				     iTween.Hash("time", 0.3f,
				            "looptype", iTween.LoopType.pingPong,
				            "from", 0f,
				            "to", 1f,
				            "onupdate", "OnUpdateColor"),
				     null);
		}
		
		public virtual void End()
		{
			iTween.Stop(gameObject);
			target.color = originColor;
		}
		
		public void OnUpdateColor(float newValue)
		{
			// Only red, green and blue are interpolated, through the three-argument Color
			// constructor.
			target.color = new Color(originColor.r + (diffColor.r * newValue),
			                         originColor.g + (diffColor.g * newValue),
			                         originColor.b + (diffColor.b * newValue));
		}
	}
}
