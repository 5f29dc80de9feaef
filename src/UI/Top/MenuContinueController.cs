/*
 * Keeps the continue menu inactive from Awake until Show activates it, raises the screen cover (its
 * tap hides the menu) and pops it up; Hide plays the dismiss tween and deactivates it only when
 * that tween completes.
 */
using UnityEngine;
using App.Observal;

namespace App.UI.Top {
    public class MenuContinueController : MonoBehaviour {
        public bool IsShow { get { return isShow; } }

        void Awake() {
            gameObject.SetActive( false );
        }

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }

        public void Show() {
            isShow = true;
            gameObject.SetActive( true );
            NotificationCenter.GetInstance().SendNotification( new Notification( Notification.Keys.ShowScreenCover, gameObject, (System.Action) Hide ) );

            ITweenAdapter.Instance.Popup( gameObject );
        }

        public void Hide() {
            // IsShow turns false at once, while the object stays active until the dismiss
            // animation ends.
            isShow = false;

            ITweenAdapter.Instance.Dismiss(
                gameObject,
                (go) => {
                    gameObject.SetActive( false );
                }
            );
        }

        bool isShow;
    }
}
