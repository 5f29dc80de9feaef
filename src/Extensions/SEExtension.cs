/*
 * Maps each SE value to the file name of its sound effect; values without a case give an empty
 * string.
 */
using UnityEngine;
using System;

namespace App.Extensions {
	public static class SEExtension {
		public static string FileName(this App.Model.Sound.SE SE){
			switch (SE) {
				case App.Model.Sound.SE.ButtonClick:
					return "normal";
				case App.Model.Sound.SE.DecideClick:
					return "decision";
				case App.Model.Sound.SE.AccentClilck:
					return "accent";
				case App.Model.Sound.SE.CancelClick:
					return "cancel";
				case App.Model.Sound.SE.PanelSelect:
					return "select";
				case App.Model.Sound.SE.Contact:
					return "contact";
				case App.Model.Sound.SE.Hatchet:
					return "hatchet";
				case App.Model.Sound.SE.Fire:
					return "fire";
				case App.Model.Sound.SE.Gravity:
					return "gravity";
				case App.Model.Sound.SE.Bomb:
					return "bomb";
				case App.Model.Sound.SE.Destroy:
					return "destroy";
				case App.Model.Sound.SE.Swing:
					return "swing";
				// An empty result is the only sign that no case matched; nothing is thrown or
				// logged.
				default:
					return String.Empty;
			}
		}
	}
}
