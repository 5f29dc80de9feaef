/*
 * Classifies a 2D contact by which side of the surface its normal faces.
 */
using System;
using UnityEngine;

namespace App.Extensions {
	public static class ContactPoint2DExtension {
		public enum Direction2D {
			Front,
			Left,
			Right,
			Back,
			Unknown
		}

		public static Direction2D ToDirection(this ContactPoint2D me){
			// Math.Round snaps each normal component to -1, 0 or 1, so a diagonal normal such as
			// (0.7, 0.7) becomes (1, 1), matches no case and gives Unknown.
			var x = (int) Math.Round (me.normal.x);
			var y = (int) Math.Round (me.normal.y);

			if (x == 0 && y == 1) { // 上
				return Direction2D.Back;
			} else if (x == 0 && y ==  -1) { // 下
				return Direction2D.Front;
			} else if (x == 1 && y == 0) { // 右
				return Direction2D.Left;
			} else if (x == -1 && y == 0) { // 左
				return Direction2D.Right;
			}
			Debug.Log ($"{x} - {y}");
			Debug.Log ("Unknown");
			return Direction2D.Unknown;
		}
	}
}
