namespace Assets.Scripts.Utilites.Math
{
    public static class MathHelper
    {
        /// <summary>
        /// One of values, each drawn with the chance of its weight in the sum of weights; values
        /// past the end of weights never come. With no weight at all the first value comes.
        /// </summary>
        public static int BiasedRandom(int[] values, int[] weights)
        {
            var count = System.Math.Min(values.Length, weights.Length);
            var total = 0;
            for (var i = 0; i < count; i++)
                total += weights[i];

            var roll = UnityEngine.Random.Range(0, total);
            for (var i = 0; i < count; i++)
            {
                if (roll < weights[i])
                    return values[i];
                roll -= weights[i];
            }
            return values[0];
        }
    }
}
