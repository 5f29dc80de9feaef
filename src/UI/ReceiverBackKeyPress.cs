using UnityEngine;

namespace App.UI
{
    public class ReceiverBackKeyPress : MonoBehaviour
    {
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape)) Press();
        }

        public virtual void Press()
        {
			AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity");
			obj.Call("finish");
        }
    }
}
