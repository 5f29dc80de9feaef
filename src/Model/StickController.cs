/*
 * Drives the player from an on-screen joystick. Joystick events set a flag and the player's
 * Walking state, Update turns the stick axes into a velocity, and FixedUpdate hands that velocity
 * to Player.Move each physics step. Notifications switch the stick and this component off on
 * battle clear or player death, and back on when the player is reborn.
 */
using App.Interface;
using App.Model.Object;
using App.Observal;
using System;
using UnityEngine;

namespace App.Model
{
    public class StickController : MonoBehaviour
    {
        public CNJoystick Stick;
        public App.Model.Object.Player Target;
        private Vector2 direction;
        private bool isDisplayStick;

        void Awake ()
        {
            // Subscribed in Awake and removed in OnDestroy, not tied to enabling, so the component
            // keeps hearing notifications while disabled and a Reborn can turn it back on.
            App.Observal.NotificationCenter.GetInstance().AddObserver(ReceiveNotification);
        }

        // Use this for initialization
        void Start ()
        {
            Stick = GameObject.Find("CNControlCamera/CNJoystick").GetComponent<CNJoystick>();
            Target = this.gameObject.GetComponent<App.Model.Object.Player>();
            direction = Vector2.zero;

            Stick.FingerTouchedEvent += (CNAbstractController obj) =>
            {
                return;
            };

            Stick.ControllerMovedEvent += (vector, obj) =>
            {
                if (vector == Vector3.zero) {
                    isDisplayStick = false;
                    Target.Walking = false;
                }else {
                    isDisplayStick = true;
                    Target.Walking = true;
                }
            };

            Stick.FingerLiftedEvent += (obj) =>
            {
                isDisplayStick = false;
                Target.Walking = false;
            };
        }
        
        // Update is called once per frame
        void Update ()
        {
            if(!isDisplayStick)
            {
                return;
            }

            var x = this.Stick.GetAxis("Horizontal");
            var y = this.Stick.GetAxis("Vertical");
        
            // Normalizing gives full speed at any tilt: axes (0.3, 0.4) become (0.6, 0.8) times
            // Speed.
            this.direction = new Vector2(x, y).normalized * this.Target.Speed;
        }

        void OnDestroy()
        {
            App.Observal.NotificationCenter.GetInstance().RemoveObserver(ReceiveNotification);
        }

        void FixedUpdate ()
        {
            if(!isDisplayStick)
            {
                // While the stick is released the player is told to stop every physics step; the
                // stored direction goes stale but is not used.
                Target.Move(Vector2.zero);
                return;
            }
            Target.Move(this.direction);
        }

        private void ReceiveNotification(Observal.Notification notice)
        {
            if(notice.Key == Observal.Notification.Keys.BattleClear ||
               notice.Key == Observal.Notification.Keys.PlayerDeth)
            {
                Stick.gameObject.SetActive(false);
                Stick.Disable();
                this.enabled = false;

            }else if(notice.Key == Observal.Notification.Keys.Reborn)
            {
                Stick.gameObject.SetActive(true);
                Stick.Enable();
                this.enabled = true;
            }
        }
    }
}
