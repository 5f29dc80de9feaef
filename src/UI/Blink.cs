/*
 * Pulses a UI Image toward a target colour while growing it up to 1.2 times, using a ping-pong
 * iTween that calls OnUpdateColor by name; End stops every iTween on the object and restores the
 * colour and unit scale.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.UI
{
	public class Blink : MonoBehaviour
	{
		[SerializeField]
		private Image target;

		[SerializeField]
		private Color targetColor = Color.yellow;

		private Color originColor;
		private Color diffColor;

		public void Begin()
		{
			if (target == null)
			{
				Debug.LogError("target image is null!!!");
				return;
			}
			originColor = target.color;
			// Each update computes origin + diff × value per channel, so value 0.5 lands halfway
			// between the two colours.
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

		public void End()
		{
			// Relies on Begin having stored originColor.
			iTween.Stop(gameObject);
			target.color = originColor;
			target.transform.localScale = new Vector2(1f, 1f);
		}

		public void OnUpdateColor(float newValue)
		{
			target.color = new Color(originColor.r + (diffColor.r * newValue),
			                         originColor.g + (diffColor.g * newValue),
			                         originColor.b + (diffColor.b * newValue),
			                         originColor.a + (diffColor.a * newValue));
			float scale = 1.0f + 0.2f * newValue;
			target.transform.localScale = new Vector2(scale, scale);
		}
	}

}
