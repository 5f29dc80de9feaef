/*
 * Holds a mob's maximum and current stamina, both starting at the constructor value; the setters
 * store any value without bounds.
 */
using UnityEngine;

namespace App.Model.Data
{
	public class MobStatus
	{

		private int maxStamina;
		private int currentStamina;
		
		public MobStatus(int initHP)
		{
			this.maxStamina = initHP;
			this.currentStamina = this.maxStamina;
		}

		public int MaxStamina {
			get {
				return maxStamina;
			}
			set {
				maxStamina = value;
			}
		}
		public int CurrentStamina {
			get {
				return currentStamina;
			}
			set {
				currentStamina = value;
			}
		}

	}
}
