/*
 * Plain data holder for an enemy's name, prefab path and start position.
 */
using UnityEngine;

namespace App.Model.Data
{
	public class Enemy
	{
		public string Name;
		public string PrefabPath;
		public Vector3 StartPosition;
	}
}
