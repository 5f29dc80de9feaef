/*
 * An immutable message for NotificationCenter: a key saying what happened, the object that sent
 * it, and an optional argument object whose type depends on the key.
 */
namespace App.Observal
{
    public class Notification
    {
        /// <summary>
        /// Values come from declaration order, so inserting a key in the middle renumbers all later
        /// keys.
        /// </summary>
        public enum Keys : int
        {
            EnemyDeth,
            BattleClear,
            PlayerDamage,
            PlayerDeth,
            FindCurrentFloor,
            ShowScreenCover,
            HideScreenCover,
            FinishAnimation,
            FinishReverseAnimation,
            CureHP,
            ChangeCurrentAvatar,
            StartSceneLoading,
            EndSceneLoading,

            SuccessPanelsSearch,
            SuccessPanelsTrap,
            SuccessPanelsTreasure,
            SuccessPanelsDoor,
            FailedPanels,
            RestoreCamera,
            GainAvatar,
            Reborn,
            LastBossDeth,
        }

        private Keys key;
        private object sender;
        private object args;

        /// <summary>
        /// The two-argument form leaves Args null, so observers must not assume an argument is
        /// present.
        /// </summary>
        public Notification (Keys key, object sender) : this(key, sender, null)
        {
        }

        public Notification (Keys key, object sender, object args)
        {
            this.key = key;
            this.sender = sender;
            this.args = args;
        }

        public Keys Key {
            get{ return key; }
        }

        public object Sender {
            get{ return sender; }
        }

        public object Args {
            get{ return args; }
        }
    }
}
