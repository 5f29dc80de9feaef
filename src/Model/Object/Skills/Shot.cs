/*
 * A projectile that Execute launches toward the target position at Speed while playing the hatchet
 * sound. It is destroyed on touching a Wall-tagged collider and deals DamageValue to a player it
 * enters.
 */
using App.Model.Data;
using UnityEngine;

namespace App.Model.Object.Skills
{
	public class Shot : AbstractSkill
	{
	    void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.tag.Equals("Wall"))
            {
                Destroy(this.gameObject);
                return;
            }

            Player player = collision.gameObject.GetComponent<Player>();
            if (player != null)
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
            // Normalizing the offset makes speed independent of distance: a target 2 or 20 units
            // away both give a velocity of magnitude Speed.
            Vector3 direction = targetPosition - this.gameObject.transform.position;
            body2D.velocity = direction.normalized * Speed;
            SEManager.Instance.Play(Sound.SE.Hatchet);
        }
	}
}
