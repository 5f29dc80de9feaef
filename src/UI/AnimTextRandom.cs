/*
 * Shows displayText on its Text after running it through random characters: each character
 * settles in turn, left to right, while the ones after it keep changing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.UI
{
	public class AnimTextRandom : MonoBehaviour
	{
		private const string Characters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

		public string displayText = string.Empty;

		[SerializeField]
		private float intervalPerChar = 0.1f;

		private Text target;
		private float elapsed;

		void Awake()
		{
			target = GetComponent<Text>();
		}

		void Update()
		{
			elapsed += Time.deltaTime;
			var settled = Mathf.Min((int) (elapsed / intervalPerChar), displayText.Length);
			var text = displayText.Substring(0, settled);
			for (var i = settled; i < displayText.Length; i++) {
				text += Characters[Random.Range(0, Characters.Length)];
			}
			target.text = text;
		}
	}
}
