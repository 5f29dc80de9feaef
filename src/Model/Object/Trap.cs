/*
 * A floor trap that latches onto one living player entering its trigger. While that player stays,
 * it deals five percent of the user's MaxHP each time more than 1.5 seconds of contact accumulate.
 * The Unity trigger callbacks only forward to protected methods, so a subclass can call the same
 * enter, check and exit logic. Battle clear or player death disables the component.
 */
using App.Extensions;
using App.Interface;
using App.Model.Data;
using App.Observal;
using UnityEngine;
using System;

namespace App.Model.Object
{
    public class Trap : MonoBehaviour
    {
        protected Player targetPlayer;
        protected PlayerStaminaController targetPlayerStaminaController;

        protected float fixedDamage;
        protected float diffTime;

        void Awake()
        {
            App.Observal.NotificationCenter.GetInstance().AddObserver(OnReceiveNotification);
        }

        // Use this for initialization
        void Start ()
        {
            // Damage is 1 until a player enters and TriggerEnter2D recomputes it from MaxHP.
            fixedDamage = 1;
        }

        void OnDestroy()
        {
            App.Observal.NotificationCenter.GetInstance().RemoveObserver(OnReceiveNotification);
        }
        
        // Update is called once per frame
        void Update ()
        {
        }

        /// <summary>
        /// The first hit lands only after 1.5 seconds inside the trap, not on entry; the timer
        /// restarts on each hit and on release.
        /// </summary>
        protected void UpdateChecker ()
        {
            if (targetPlayer == null)
            {
                return;
            }

            diffTime += Time.deltaTime;
            if (diffTime > 1.5)
            {
                diffTime = 0;
                TriggerStay2D();
            }
        }

        void OnTriggerEnter2D (Collider2D collider)
        {
            TriggerEnter2D(collider);
        }
        void OnTriggerStay2D (Collider2D other)
        {
            // Only the tracked player's stay advances the timer, once a step.
            if (targetPlayer != null && other.gameObject.Equals(targetPlayer.gameObject)) UpdateChecker();
        }

        void OnTriggerExit2D (Collider2D collider)
        {
           TriggerExit2D(collider);
        }

        protected void TriggerEnter2D (Collider2D collider)
        {
            // Only one player is tracked. A collider entering while one is held is ignored, and so
            // are objects without a stamina controller or already dead.
            if (targetPlayer != null)
            {
                return;
            }

            PlayerStaminaController controller = collider.gameObject.GetComponent<PlayerStaminaController>();
            if (controller == null)
            {
                return;
            }

            if(controller.IsDeth)
            {
                return;
            }

            targetPlayer = collider.gameObject.GetComponent<Player>();
            targetPlayerStaminaController = controller;
            // With MaxHP 200 this is 10 damage per tick.
            fixedDamage = UserDataManager.GetInstance().MaxHP * 0.05f;
        }

        protected void TriggerStay2D ()
        {
            if(targetPlayerStaminaController.IsDeth)
            {
                return;
            }
            targetPlayerStaminaController.Damage(fixedDamage, val =>
            {
            });
        }

        protected void TriggerExit2D (Collider2D collider)
        {
            if (targetPlayer == null)
            {
                return;
            }

            // Only the tracked player's own object releases the trap; other colliders leaving
            // change nothing.
            if (!collider.gameObject.Equals(targetPlayer.gameObject))
            {
                return;
            }

            ReleaseTarget();
        }

        private void ReleaseTarget()
        {
            diffTime = 0;
            targetPlayer = null;
            targetPlayerStaminaController = null;
        }

        public void OnReceiveNotification(App.Observal.Notification notification)
        {
            switch(notification.Key)
            {
                case App.Observal.Notification.Keys.BattleClear:
                case App.Observal.Notification.Keys.PlayerDeth:
                    this.enabled = false;
                    break;
            }
        }
    }
}
