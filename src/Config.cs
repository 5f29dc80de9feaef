/*
 * Holds a share tag string and an enum of store and review links, which the Text extension maps to
 * their address strings.
 */
using UnityEngine;

namespace App
{
    public class Config
    {
		public static readonly string ShareTag = "#めく探";
        public enum Url
        {
            StoreIOS,
            StoreAndroid,
            ReviewIOS,
            ReviewAndroid
        }
    }

	public static class UrlExt {
		public static string Text(this Config.Url url){
			switch (url) { 
				case Config.Url.StoreIOS:
					return "https://store.example/ios";
				case Config.Url.StoreAndroid:
					return "https://store.example/android";
				case Config.Url.ReviewIOS:
					return "https://store.example/ios";
				case Config.Url.ReviewAndroid:
					return "https://store.example/android";
			}
			// Any value outside the four cases, such as an int cast to Url, gives an empty string.
			return string.Empty;
		}
	}
}
