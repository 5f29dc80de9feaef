using System;
using UnityEngine;
using App.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    /// <summary>
    /// The engine is one static world: each test starts from an empty one with its own data folder,
    /// the game's scenes in build order, and no scene arguments left over.
    /// </summary>
    public abstract class WorldTest
    {
        protected WorldTest()
        {
            Engine.Reset();
            Engine.BuildScenes.AddRange(Enum.GetNames(typeof(SceneConector.Scenes)));
            SceneConector.Instance.PullArgs();
        }

        /// <summary>
        /// Builds a scene object as a scene load does: inactive while the host sets it up, then activated.
        /// </summary>
        public static GameObject Build(string name, Action<GameObject> setup = null, Transform parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            if (setup != null) setup(go);
            go.SetActive(true);
            return go;
        }
    }
}
