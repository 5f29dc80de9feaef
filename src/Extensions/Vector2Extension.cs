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
            float rad = Mathf.Atan2(self.x, self.y) * Mathf.Rad2Deg;
            // Example: (1, 1) gives 45, which falls inside 22.5 to 67.5, so the result is (1, 1);
            // diagonal results are not normalised and have a length of about 1.41.
            if (rad >= -22.5f && 22.5f > rad) {
                // 上
                result = new Vector2(0f, 1f);
            } else if (rad >= 22.5f && 67.5f > rad) {
                // 右上
                result = new Vector2(1f, 1f);
            } else if (rad >= 67.5f && 112.5 > rad) {
                // 右
                result = new Vector2(1f, 0f);
            } else if (rad >= 112.5f && 157.5f > rad) {
                // 右下
                result = new Vector2(1f, -1f);
            } else if (rad >= 157.5f || -157.5f > rad) {
                // 下
                result = new Vector2(0f, -1f);
            } else if (rad >= -157.5f && -112.5f > rad) {
                // 左下
                result = new Vector2(-1f, -1f);
            } else if (rad >= -112.5f && -67.5f > rad) {
                // 左
                result = new Vector2(-1f, 0f);
            } else if (rad >= -67.5f && -22.5f > rad) {
                // 左上
                result = new Vector2(-1f, 1f);
            }

            // An angle exactly on a sector edge belongs to the sector clockwise of it, so (0, 2)
            // gives (0, 1).
            return result;
        }
    }
}
