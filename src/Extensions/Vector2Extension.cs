/*
 * Snaps a direction vector to the nearest of eight compass directions.
 */
using UnityEngine;

namespace App.Extensions {
    public static class Vector2Extension {

        /// <summary>
        /// 向きベクトルを8方向のベクトルに変換する
        /// </summary>
        public static Vector2 Convert8PatternDirection(this Vector2 self) {
            Vector2 result = self;
            // Atan2 takes x before y, so the angle is measured clockwise from +y: up is 0, right
            // is 90, down is ±180 and left is -90, and each direction owns a 45-degree sector.
            float angle = Mathf.Atan2(self.x, self.y) * Mathf.Rad2Deg;
            // Example: (1, 1) gives 45, which falls inside 22.5 to 67.5, so the result is (1, 1);
            // diagonal results are not normalised and have a length of about 1.41.
            if (angle >= -22.5f && 22.5f > angle) {
                // 上
                result = new Vector2(0f, 1f);
            } else if (angle >= 22.5f && 67.5f > angle) {
                // 右上
                result = new Vector2(1f, 1f);
            } else if (angle >= 67.5f && 112.5 > angle) {
                // 右
                result = new Vector2(1f, 0f);
            } else if (angle >= 112.5f && 157.5f > angle) {
                // 右下
                result = new Vector2(1f, -1f);
            } else if (angle >= 157.5f || -157.5f > angle) {
                // 下
                result = new Vector2(0f, -1f);
            } else if (angle >= -157.5f && -112.5f > angle) {
                // 左下
                result = new Vector2(-1f, -1f);
            } else if (angle >= -112.5f && -67.5f > angle) {
                // 左
                result = new Vector2(-1f, 0f);
            } else if (angle >= -67.5f && -22.5f > angle) {
                // 左上
                result = new Vector2(-1f, 1f);
            }

            // An angle exactly on a sector edge belongs to the sector clockwise of it, so 22.5
            // gives (1, 1).
            return result;
        }
    }
}
