/*
 * Lava hurts a player with a stamina controller in two ways. On entry it deals a single hit of
 * MaxHP times DamageRatio. After that it deals DamageValue each time more than 0.2 seconds of
 * the player's contact add up. Other colliders entering, staying or leaving change nothing; the
 * player leaving drops the target, and the last animation frame calls Clear.
 */
using App.Interface;
using App.Model.Object;
using App.Model.Data;
using UnityEngine;

namespace App.Model.Object.Skills
{
    public class Lava : AbstractSkill, IAnimator
    {
        private PlayerStaminaController targetPlayerStamina;
        private float inTime;

        protected override void AfterAwake ()
        {
        }
        public override void Execute (Vector3 targetPosition)
        {
            inTime = 0.0f;
            SEManager.Instance.Play(Sound.SE.Fire);
        }

        #region TriggerDamage

        void OnTriggerEnter2D(Collider2D collision)
        {
            // Only a collider with a stamina controller becomes the target.
            var stamina = collision.gameObject.GetComponent<PlayerStaminaController>();
            if (stamina == null) return;
            inTime = 0.0f;
            targetPlayerStamina = stamina;
            // With MaxHP 200 and DamageRatio 0.1 the entry hit is 20.
            var entryDamage = UserDataManager.GetInstance().MaxHP * base.DamageRatio;
            targetPlayerStamina.Damage(entryDamage, hp => {
            });
        }

        void OnTriggerStay2D(Collider2D collision)
        {
            if(targetPlayerStamina == null || collision.gameObject != targetPlayerStamina.gameObject)
            {
                return;
            }
            inTime += Time.deltaTime;

            if(inTime > 0.2f)
            {
                targetPlayerStamina.Damage(base.DamageValue, hp => {
                });
                inTime = 0.0f;
            }
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.gameObject.GetComponent<PlayerStaminaController>() == targetPlayerStamina) targetPlayerStamina = null;
        }
        #endregion

        public void OnAnimationLastFrame ()
        {
            Clear();
        }
    }
}
