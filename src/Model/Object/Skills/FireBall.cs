/*
 * A single fireball that flies in one of eight fixed directions. Execute sets the Rigidbody2D
 * velocity from moveDirection and Speed. A Wall-tagged collider destroys it, and entering a player
 * deals DamageValue through the player's stamina controller without destroying the ball.
 */
using App.Model.Data;
using UnityEngine;

namespace App.Model.Object.Skills
{
	public class FireBall : MonoBehaviour
	{
        /// <summary>
        /// Declaration order matters because FireBalls casts the integers 0 to 7 straight to this
        /// enum, one ball per value, going around the compass from Top.
        /// </summary>
        public enum Direction : int
        {
            Top,
            UpperLeft,
            Left,
            LowerLeft,
            Bottom,
            LowerRight,
            Right,
            UpperRight,
        }
        public float DamageValue;
        public float Speed;

        public Direction moveDirection;
        private Rigidbody2D body2D;

	    /// <summary>
	    /// Awake caches the body before Execute uses it; Instantiate runs Awake on an active object
	    /// before returning, so FireBalls can call Execute right away.
	    /// </summary>
	    void Awake()
	    {
	        body2D = this.gameObject.GetComponent<Rigidbody2D>();
	    }

        void OnTriggerEnter2D(Collider2D collision)
        {
            if(collision.gameObject.tag.Equals("Wall"))
            {
                Destroy(this.gameObject);
                return;
            }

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

        public void Execute()
        {
            body2D.velocity = this.calcMoveDirection() * Speed;
        }

        private Vector3 calcMoveDirection()
        {  
            switch (moveDirection)
            {
                case Direction.Top:
                    return Vector3.up;
                case Direction.Left:
                    return Vector3.left;
                case Direction.Right:
                    return Vector3.right;
                case Direction.Bottom:
                    return Vector3.down;
                case Direction.UpperLeft:
                    // Diagonals are normalized so every ball moves at the same speed: (-1, 1)
                    // becomes about (-0.707, 0.707), length 1.
                    return (Vector3.up + Vector3.left).normalized;
                case Direction.LowerLeft:
                    return (Vector3.down + Vector3.left).normalized;
                case Direction.UpperRight:
                    return (Vector3.up + Vector3.right).normalized;
                case Direction.LowerRight:
                    return (Vector3.down + Vector3.right).normalized;
                default:
                    return Vector3.zero;
            }
        }
	}
}
