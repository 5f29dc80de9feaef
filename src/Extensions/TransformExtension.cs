/*
 * Rotates a transform about the z axis so that its chosen forward axis points at a target in the
 * XY plane.
 */
using UnityEngine;

namespace App.Extensions {
    public static class TransformExtension {
		public static void LookAt2D(this Transform self, Transform target, Vector2 forward) {
			LookAt2D(self, target.position, forward);
		}

		public static void LookAt2D(this Transform self, Vector3 target, Vector2 forward) {
			//回転角度の計算
			float forwardAngle = GetForwardAngle(forward);
			Vector3 vectorToTarget = target - self.position;

			//回転処理
			float angle2D = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
			// Example: a target straight above gives an angle2D of 90; with forward set to
			// Vector2.up the offset is also 90, so the rotation is 0 and the up axis already faces
			// the target.
			self.rotation = Quaternion.AngleAxis(angle2D - forwardAngle, Vector3.forward);
		}

		private static float GetForwardAngle(Vector2 forward) {
			// Only exact equality with up gives an offset; right and every other vector give 0,
			// which treats +x as forward.
			if (Equals(forward, Vector2.up)) {
				return 90.0f;
			}
			if (Equals(forward, Vector2.right)) {
				return 0.0f;
			}

			return 0.0f;
		}
	}
}
