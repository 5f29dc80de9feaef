/*
 * Animates a beam by scaling this object with iTween. Execute grows one local scale axis to 1 over
 * one second. Hide then waits three seconds and shrinks the other axis to 0 in half a second
 * before running the caller's callback, about 4.5 seconds in all. The direction field picks which
 * axis grows.
 */
using App.Model.Object;
using App.UI;
using UnityEngine;
using System.Collections;


namespace App.Model.Object.Skills
{
    public class BeamPivot : MonoBehaviour
    {
        public enum DirectionType : int
        {
            UpDown,
            LeftRight,
        }
        [SerializeField]
        private DirectionType direction;

        // Use this for initialization
        void Awake()
        {
        }

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void Execute(System.Action callback)
        {
            Hashtable param = iTween.Hash("time", 1.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutCubic);
            if (direction == DirectionType.LeftRight)
            {
                param.Add("x", 1);
            }
            else
            {
                param.Add("y", 1);
            }

            ITweenAdapter.Instance.Run(ITweenAdapter.RunType.ScaleTo, this.gameObject, param, (GameObject gameObject) =>
            {
                Hide(callback);
            });
        }

        /// <summary>
        /// For LeftRight the growing axis was x but the shrinking one is y, and the reverse for
        /// UpDown, so the beam collapses across its width rather than back along its length.
        /// </summary>
        void Hide(System.Action callback)
        {
            Hashtable param = iTween.Hash("time", 0.5f, "delay", 3.0f, "islocal", true, "easetype", iTween.EaseType.linear);
            if (direction == DirectionType.LeftRight)
            {
                param.Add("y", 0);
            }
            else
            {
                param.Add("x", 0);
            }
            ITweenAdapter.Instance.Run(ITweenAdapter.RunType.ScaleTo, this.gameObject, param, (GameObject gameObject) =>
            {
                callback();
            });
        }

    }
}
