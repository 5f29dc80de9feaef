/*
 * A process-wide publish and subscribe hub: observers register a callback, and SendNotification
 * calls every registered callback in turn with the same Notification.
 */
using System;

namespace App.Observal
{
    public class NotificationCenter
    {
        NotificationCenter ()
        {
        }

        private static NotificationCenter instance = new NotificationCenter ();

        public event Action<Notification> handler;

        public static NotificationCenter GetInstance ()
        {
            return instance;
        }
    
        public void AddObserver (Action<Notification> callback)
        {
            handler += callback;
        }
    
        public void RemoveObserver (Action<Notification> callback)
        {
            handler -= callback;
        }
    
        public void SendNotification (Notification info)
        {
            // Copying the delegate first means the null check and the call use the same list;
            // observers added or removed during dispatch take effect from the next send.
            var current = this.handler;
            if (current != null)
            {
                current(info);
            }
        }
    }
}
