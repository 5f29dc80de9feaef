/*
 * Shows how many enemies of the battle are left: SetTotalNum starts the count, and each enemy's
 * death takes one off.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Observal;

namespace App.UI.Battle
{
	public class MonsterCounter : MonoBehaviour
	{
		public Text Counter;

		private int totalNum;
		private int restNum;

		void Awake()
		{
			NotificationCenter.GetInstance().AddObserver(OnReceiveNotification);
		}

		void OnDestroy()
		{
			NotificationCenter.GetInstance().RemoveObserver(OnReceiveNotification);
		}

		public void SetTotalNum(int total)
		{
			totalNum = total;
			restNum = total;
			Show();
		}

		private void Show()
		{
			Counter.text = restNum + "/" + totalNum;
		}

		public void OnReceiveNotification(Notification notification)
		{
			if (notification.Key == Notification.Keys.EnemyDeth || notification.Key == Notification.Keys.LastBossDeth)
			{
				restNum = Mathf.Max(restNum - 1, 0);
				Show();
			}
		}
	}
}
