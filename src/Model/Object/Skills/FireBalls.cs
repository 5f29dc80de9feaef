/*
 * Spawns eight FireBall copies at this object's position, one per direction, and gives them this
 * skill's DamageValue while their Speed comes from the copied original. It then plays the gravity
 * sound and destroys itself.
 */
using UnityEngine;

namespace App.Model.Object.Skills
{
	public class FireBalls : AbstractSkill
	{
        public FireBall Original;

        public override void Execute (Vector3 targetPosition)
        {
            FireBall[] fireballs = new FireBall[8];
            for (int i = 0; i < 8; ++i)
            {
                fireballs[i] = GameObject.Instantiate(Original, this.gameObject.transform.position, this.gameObject.transform.rotation);
                fireballs[i].moveDirection = (FireBall.Direction)i;
                fireballs[i].DamageValue = DamageValue;
                fireballs[i].Execute();
            }
            SEManager.Instance.Play(Sound.SE.Gravity);
            Destroy(this.gameObject);
        }
    }
}
