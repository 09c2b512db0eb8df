/*
 * Computes the insert/delete edit distance between two lists with Wu's O(NP) method, comparing
 * elements by the keys from keySelector. GetDistance makes the shorter list A, keeps the furthest
 * y reached on each diagonal k in fp, and calls snake to slide along matching elements.
 */
using System;
using System.Collections.Generic;

namespace MelviNor.Common.Utilities
{
    /// <summary>
    /// Wu diff implementation
    /// </summary>
    public class WuDiff
    {
        /// <summary>
        /// diff distance
        /// </summary>
        /// <param name="a">A expression</param>
        /// <param name="b">B expression</param>
        /// <returns>distance</returns>
        public static int GetDistance<TSource, TKey>(IList<TSource> a, IList<TSource> b, Func<TSource, TKey> keySelector)
        {
            // A,Bの小さい方をM、大きい方をNとする
            IList<TSource> A, B;
            int M, N;
            // With equal counts the else branch runs, so b becomes A.
            if (a.Count < b.Count)
            {
                A = a; B = b; M = a.Count; N = b.Count;
            }
            else
            {
                A = b; B = a; M = b.Count; N = a.Count;
            }

            // The lowest index read is k-1+offset with k = -p and p ≤ M, which gives M-p ≥ 0.
            var offset = M + 1;   // indexマイナス方向への検索時に配列外参照しないよう配列の前の方に少し空きを入れておく
            var delta = N - M;    // 差分数
            // The highest index read is delta+p+1+offset, which with p = M is N+M+2, so size M+N+3
            // fits it.
            var size = M + N + 3; // 3は番兵としての使用分。実際は1で足りるはずだけどindexの範囲外エラーが出るので多目に用意しとく

            // offsetがあるので実際は-1に初期化されてないところがあるけど気にしない
            int[] fp = new int[size];
            // Starting at -1 makes the first snake on a diagonal begin at y = max(0, -1) = 0.
            for (var i = 0; i < size; i++) fp[i] = -1;

            // ダミーリストでも部分共通列の探索に使えるように
            var resultDummy = new List<TSource>();

            // 差分計算
            var p = -1;
            do
            {
                p++;

                // Diagonals below delta are filled upward and those above delta downward, so delta
                // is computed last from both updated neighbours.
                for (var k = -p; k <= delta - 1; k++)
                    fp[k + offset] = snake(A, B, M, N, k, Math.Max(fp[k - 1 + offset] + 1, fp[k + 1 + offset]), resultDummy, keySelector);

                for (var k = delta + p; k >= delta + 1; k--)
                    fp[k + offset] = snake(A, B, M, N, k, Math.Max(fp[k - 1 + offset] + 1, fp[k + 1 + offset]), resultDummy, keySelector);

                fp[delta + offset] = snake(A, B, M, N, delta, Math.Max(fp[delta - 1 + offset] + 1, fp[delta + 1 + offset]), resultDummy, keySelector);
            } while (fp[delta + offset] != N);
            // For A="ab" and B="acb", delta=1 and p=0: k=0 reaches y=1 and diagonal 1 reaches
            // y=3=N, so the distance is 1.
            var distance = delta + p * 2;
            return distance;
        }

        // 共通列の探索
        private static int snake<TSource, TKey>(IList<TSource> A, IList<TSource> B, int M, int N, int k, int y, IList<TSource> result, Func<TSource, TKey> keySelector)
        {
            // Diagonal k is defined as y - x. The loop advances while the keys match and returns
            // the final y.
            var x = y - k;
            while (x < M && y < N && keySelector(A[x]).Equals(keySelector(B[y])))
            {
                result.Add(A[x]);
                x++;
                y++;
            }
            return y;
        }
    }
}
