/*
 * Closes the Android activity when the Escape key event, used for Back, is received; subclasses
 * can override Press.
 */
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
			// Gets the current activity through the Unity player class over JNI and calls finish
			// on it.
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			activity.Call("finish");
        }
    }
}
