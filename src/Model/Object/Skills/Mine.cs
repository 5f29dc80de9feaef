/*
 * A single mine spawned by Bombs. It damages any object with a PlayerStaminaController that
 * touches its trigger by the serialized damage amount, and destroys itself on the last animation
 * frame.
 */
using App.Interface;
using App.Model.Data;
using static App.Model.Data.TiledMap;
using UnityEngine;

namespace App.Model.Object.Skills
{
	public class Mine : MonoBehaviour, IAnimator
	{
        public bool Soundable;
        [SerializeField]
        private int damage;

        void Awake ()
        {
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            PlayerStaminaController controller = collision.gameObject.GetComponent<PlayerStaminaController>();
            if(controller != null)
            {
                controller.Damage(damage, hp => 
                {
                });
            }
        }

        void Start ()
        {
        }
        
        // Update is called once per frame
        void Update ()
        {
        }

        public void Execute (TiledData tiledData)
        {
        }

        public void OnAnimationLastFrame ()
        {
            Destroy(this.gameObject);
        }


        /// <summary>
        /// Only the mine that Bombs marks as Soundable plays the bomb sound, so a volley of mines
        /// sounds once.
        /// </summary>
        public void OnPreBomb ()
        {
            if (Soundable)
            {
                SEManager.Instance.Play(Sound.SE.Bomb);
            }
        }
	}
}
