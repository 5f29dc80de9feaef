using System;
using UnityEngine;

namespace Soltenix.Utils
{
    /// <summary>
    /// NativeMessenger - for unity android contents
    /// </summary>
    public class NativeMessenger
    {
        private static int counter = 0;
        
        /// <summary>
        /// Shows the toast.
        /// </summary>
        /// <param name="message">Message.</param>
        public static void ShowToast(string message)
        {
            NativeMessageAdapter helper = factory();
            if (helper != null)
            {
                helper.ShowToast(message);
            }
        }
        
        public static void ShowAlert(string message, Action callback)
        {
            NativeMessageAdapter helper = factory();
            if (helper != null)
            {
                helper.ShowAlert(message, callback);
            }
        }
        
        private static NativeMessageAdapter factory()
        {
                NativeMessageAdapter helper = null;
            GameObject obj = new GameObject(NativeMessageAdapter.OBJECT_NAME + "_" + ++counter);

#if UNITY_EDITOR      
                    helper = obj.AddComponent<EditorMessageAdapter>();
#elif UNITY_ANDROID
                    helper = obj.AddComponent<AndroidNativeMessageAdapter>();
#else
                    // unsupported platform
#endif    
            return helper;
        }
    }
    
    public abstract class NativeMessageAdapter : MonoBehaviour
    {
        public static readonly string OBJECT_NAME = "NativeMessenger";
        protected static readonly string METHOD_NAME = "Dismiss";
        protected Action callback;
        
        public void Dismiss(string result)
        {
            if (callback != null)
            {
                callback();
            }
            Destroy(this.gameObject);
        }
        
        public abstract void ShowToast(string message);
        public abstract void ShowAlert(string message, Action callback);    
    }
        
    public class EditorMessageAdapter : NativeMessageAdapter
    {   
        public override void ShowToast(string message)
        {
            Debug.Log("ShowToast:" + message);
            this.Dismiss(string.Empty);
        }
        
        public override void ShowAlert(string message, Action callback)
        { 
            this.callback = callback;
            Debug.Log("ShowAlert:" + message);
            this.Dismiss(string.Empty);
        }
    }

    public class AndroidNativeMessageAdapter : NativeMessageAdapter
    {
        private static readonly string PLUGIN_CLASS = "soltenix.utils.NativeMessenger";

        public override void ShowToast(string message)
        {
            new AndroidJavaClass(PLUGIN_CLASS).CallStatic("showToast", message, this.gameObject.name, METHOD_NAME);
        }

        public override void ShowAlert(string message, Action callback)
        {
            this.callback = callback;
            new AndroidJavaClass(PLUGIN_CLASS).CallStatic("showAlert", message, this.gameObject.name, METHOD_NAME);
        }
    }
}
