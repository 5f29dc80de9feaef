/*
 * The battle's messages: an enemy killed with the points it gave, and an avatar gained. They are
 * shown one after another, each for a while; SetSkipMode hurries the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using App.Observal;
using App.Model.Object;

namespace App.UI.Battle
{
	public class MessageManager : MonoBehaviour
	{
		public Text Message;

		private const float ShowSeconds = 1.5f;
		private const float SkipSeconds = 0.1f;

		private Queue<string> messages = new Queue<string>();
		private float restTime;
		private bool isShowing;
		private bool isSkip;

		void Awake()
		{
			NotificationCenter.GetInstance().AddObserver(OnReceiveNotification);
		}

		void OnDestroy()
		{
			NotificationCenter.GetInstance().RemoveObserver(OnReceiveNotification);
		}

		void Update()
		{
			if (isShowing)
			{
				restTime -= Time.deltaTime;
				if (restTime > 0f)
				{
					return;
				}
				isShowing = false;
				Message.text = string.Empty;
			}
			if (messages.Count == 0)
			{
				return;
			}
			Message.text = messages.Dequeue();
			restTime = isSkip ? SkipSeconds : ShowSeconds;
			isShowing = true;
		}

		/// <summary>
		/// Every message has been shown.
		/// </summary>
		public bool IsAllFin()
		{
			return !isShowing && messages.Count == 0;
		}

		public void SetSkipMode()
		{
			isSkip = true;
			restTime = Mathf.Min(restTime, SkipSeconds);
		}

		public void OnReceiveNotification(Notification notification)
		{
			if (notification.Key == Notification.Keys.EnemyDeth)
			{
				var mob = (notification.Sender as GameObject).GetComponent<Mob>();
				messages.Enqueue(mob.Name + "をたおした！\n（" + notification.Args + "p取得）");
			}
			else if (notification.Key == Notification.Keys.GainAvatar)
			{
				messages.Enqueue(notification.Args + "がなかまになった！");
			}
		}
	}
}
