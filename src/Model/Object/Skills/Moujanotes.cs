/*
 * A short-lived skill. Execute switches the animator on, waits one second, fades the object to
 * transparent over half a second with iTween and then destroys it. Any player touching it
 * meanwhile takes DamageValue once per entry.
 */
using App.Model.Data;
using UnityEngine;
using System.Collections;

namespace App.Model.Object.Skills
{
    public class Moujanotes : AbstractSkill
    {
        void OnTriggerEnter2D(Collider2D collision)
        {
            Player player = collision.gameObject.GetComponent<Player>();
            if(player != null)
            {
                PlayerStaminaController controller = collision.gameObject.GetComponent<PlayerStaminaController>();
                controller.Damage(DamageValue, hp => 
                {
                });

                return;
            }
        }

        public override void Execute (Vector3 targetPosition)
        {
            animator.SetBool("IsOn", true);
            this.StartCoroutine(DelayStop());
        }

        IEnumerator DelayStop()
        {
            yield return new WaitForSeconds(1.0f);
            // iTween calls finFadeOut by name when the fade ends, which destroys the object.
            iTween.FadeTo(gameObject, iTween.Hash("a", 0, "time", 0.5f, "oncomplete", "finFadeOut"));
        }

        void finFadeOut()
        {
            Destroy(this.gameObject);
        }
    }
}
