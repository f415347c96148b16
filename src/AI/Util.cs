namespace AI
{
    public static class Util
    {
        /// <summary>
        /// Shared by the AI's random helpers.
        /// </summary>
        internal static readonly System.Random Rnd = new System.Random();

        /// <summary>
        /// Picks an index with a chance proportional to its weight; negative weights count as 0.
        /// With no positive weight the pick is uniform. For example, weights 0.6, 0.2, 0.2 give
        /// index 0 three times as often as index 1.
        /// </summary>
        public static int WeightedRandomIndex(float[] weights)
        {
            float sum = 0f;
            foreach (float w in weights)
            {
                if (w > 0f) { sum += w; }
            }
            if (sum <= 0f)
            {
                return Rnd.Next(0, weights.Length);
            }
            double roll = Rnd.NextDouble() * sum;
            int last = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                if (weights[i] <= 0f) { continue; }
                last = i;
                if (roll < weights[i]) { return i; }
                roll -= weights[i];
            }
            // Rounding can leave a sliver past the last weight.
            return last;
        }
    }
}
