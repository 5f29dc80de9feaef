/*
 * Returns a shuffled copy of an array and leaves the input array unchanged.
 */
using System;

namespace App.Extensions
{
    public static class ArrayExtension
    {
        /// <summary>
        /// 配列をシャッフルします
        /// </summary>
        /// <returns>シャッフルされた配列</returns>
        /// <param name="array">シャッフルする配列</param>  
        /// <typeparam name="T">シャッフル配列の型</typeparam>
        public static T[] Shuffle<T>(this T[] array)
        {
            // 配列の長さを取得
            var arrayLength = array.Length;

            // 新しい配列を生成
            var newArray = new T[arrayLength];

            // 入力された配列を新しくした配列にコピー
            Array.Copy(array, newArray, arrayLength);

            // 配列がシャッフルされたように実行順を決めるランダムクラスのインスタンスを生成
            var random = new Random();

            // Fisher-Yatesアルゴリズム
            // 配列の最後尾から先頭に向かってループ
            // 配列の番号は0から始まるが、C#はランダムの数字が含まれないため変数をそのまま使用
            for (var i = arrayLength; 1 < i; i--)
            {
                // 0 から i 未満のランダムな要素を取得
                var randomValue = random.Next(i);

                // 入れ替え処理
                var tmpValue = newArray[randomValue];
                // Worked trace for length 3: i=3 draws an index in 0..2 and swaps it into index 2;
                // i=2 draws 0..1 and swaps it into index 1; the loop then stops at i=1 because
                // index 0 has nothing left to swap with. Arrays of length 0 or 1 skip the loop and
                // come back as plain copies, while a null array throws at array.Length.
                newArray[randomValue] = newArray[i - 1];
                newArray[i - 1] = tmpValue;
            }

            // シャッフルされた配列を返します
            return newArray;
        }
    }
}
