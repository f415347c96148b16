using System.Collections.Generic;

namespace AI
{
    public static class Extensions
    {
        /// <summary>
        /// Clamps a drive to the range 0 to 1, the range the needs are clamped to.
        /// </summary>
        public static float LimitToNeed(float value)
        {
            if (value > 1f) { return 1f; }
            if (value < 0f) { return 0f; }
            return value;
        }

        /// <summary>
        /// Random permutation in place (Fisher-Yates).
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Util.Rnd.Next(0, i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}
