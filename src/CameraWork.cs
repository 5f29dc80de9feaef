/*
 * Keeps this camera over the player every frame.
 */
using UnityEngine;

namespace App
{
    public class CameraWork : MonoBehaviour
    {
        public GameObject Player;
        /// <summary>
        /// Player must be set, in the Inspector or by SetupPlayer, before this runs; z is pinned at
        /// -10 whatever the player's depth.
        /// </summary>
        void Update()
        {
            transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y, -10);
        }

        public void SetupPlayer()
        {
            Player = GameObject.FindWithTag("Player");
        }
    }
}
