/*
 * Shows the current floor's name in a Text by listening for FindCurrentFloor notifications,
 * subscribing in Awake and unsubscribing in OnDestroy.
 */
using App.Model.Data;
using App.Observal;
using UnityEngine;
using UnityEngine.UI;

namespace App.UI.Quest
{
  public class AreaName : MonoBehaviour
  {
    private Text areaName;

    void Awake()
    {
      areaName = gameObject.GetComponent<Text>();
      NotificationCenter.GetInstance().AddObserver(ReceiveNotification);
    }
    void OnDestroy()
    {
      NotificationCenter.GetInstance().RemoveObserver(ReceiveNotification);
    }
    public void ReceiveNotification(Notification notice)
    {
      if (notice.Key != Notification.Keys.FindCurrentFloor) {
        return;
      }
      // Args is written through ToString, whatever its type.
      areaName.text = notice.Args.ToString();
    }
  }
}
