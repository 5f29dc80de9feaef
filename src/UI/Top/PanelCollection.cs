/*
 * Lists equipment or monsters in Grid, chosen by the active toggle in Switcher. Show activates the
 * panel, refreshes Grid for the stored type, raises the screen cover (its tap hides the panel) and
 * pops it up; Hide dismisses then deactivates it.
 * Toggle changes store the type and redraw only while the panel is active.
 */
using UniLinq;
using App.Observal;
using UnityEngine;

namespace App.UI.Top {
    public class PanelCollection : MonoBehaviour {
        public bool IsShow { get { return isShow; } }

        public PanelCollectionGrid Grid;
        public UnityEngine.UI.ToggleGroup Switcher;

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

            Grid.Refresh(currentCollectionType);
            NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.ShowScreenCover, gameObject, (System.Action) Hide));

            ITweenAdapter.Instance.Popup(gameObject);
        }

        public void Hide() {
            isShow = false;

            ITweenAdapter.Instance.Dismiss(
                gameObject,
                (go) => {
                    gameObject.SetActive( false );
                }
            );
        }

        public void OnTapCloseButton() {
            Hide();
            Cover.OnTapView();
        }

        public void ChangeCurrentToggle(bool value) {
            // Toggles in a group also call this when turning off; only the toggle turning on is
            // handled.
            if ( !value ) {
                return;
            }

            var currentToggle = Switcher.ActiveToggles().FirstOrDefault();

            // Matches exact object names; any other name leaves the previous type unchanged.
            if ( currentToggle.name.Equals( "Toggle Equipment" ) ) {
                currentCollectionType = PanelCollectionGrid.CollectionType.Equipments;
            } else if ( currentToggle.name.Equals( "Toggle Monster" ) ) {
                currentCollectionType = PanelCollectionGrid.CollectionType.Monsters;
            }

            if (gameObject.activeSelf) {
                Grid.Refresh(currentCollectionType);
            }
        }

        public ScreenCover Cover;

        bool                                isShow;
        PanelCollectionGrid.CollectionType  currentCollectionType;
    }
}
