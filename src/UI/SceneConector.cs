using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace App.UI
{
    /// <summary>
    /// Loads scenes by name and hands arguments from one scene to the next.
    /// </summary>
    public class SceneConector
    {
        /// <summary>
        /// The scenes, in build order.
        /// </summary>
        public enum Scenes
        {
            Title,
            Top,
            Dungeon,
            Battle,
            GameOver
        }

        public enum Args
        {
            DungeonStep
        }

        private static SceneConector instance = new SceneConector();

        public static SceneConector Instance {
            get { return instance; }
        }

        private Dictionary<Args, object> args;

        public void LoadScene(Scenes scene)
        {
            LoadScene(scene, null);
        }

        /// <summary>
        /// Keeps the arguments for the next scene and loads it.
        /// </summary>
        public void LoadScene(Scenes scene, Dictionary<Args, object> args)
        {
            this.args = args;
            SceneManager.LoadScene(scene.ToString());
        }

        /// <summary>
        /// Hands the kept arguments over once; null when there are none.
        /// </summary>
        public Dictionary<Args, object> PullArgs()
        {
            var pulled = this.args;
            this.args = null;
            return pulled;
        }
    }
}
