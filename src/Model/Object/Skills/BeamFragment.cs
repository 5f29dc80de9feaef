/*
 * Counts how long a player stays inside this trigger and, for each full second of contact, passes
 * that player to every listener added through AddDamageListener, which does the actual damage.
 */
using App.Model.Object;
using UnityEngine;

namespace App.Model.Object.Skills
{
	public class BeamFragment : MonoBehaviour
	{
        private Player targetPlayer;
        private float keepTime;
        private event System.Action<Player> callback;

        void OnTriggerEnter2D(Collider2D collision)
        {
            targetPlayer = collision.gameObject.GetComponent<Player>();
        }

        void OnTriggerStay2D(Collider2D collision)
        {
            // The timer keeps counting across stay calls and is not reset on exit, so a partial
            // second carries over into the next contact.
            keepTime += Time.deltaTime;
            if (keepTime < 1.0f)
            {
                return;
            }

            if (targetPlayer != null)
            {
                this.callback(targetPlayer);
            }
            keepTime = 0.0f;
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            targetPlayer = null;
        }

        public void AddDamageListener(System.Action<Player> callback)
        {
            this.callback += callback;
        }
	}
}
