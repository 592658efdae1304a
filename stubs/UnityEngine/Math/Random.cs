// Stand-in for UnityEngine's Random (Unity engine): a seeded generator, so every run draws the same numbers.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Unity picks a new seed each time it starts.
        /// </summary>
        private static System.Random _generator = new System.Random(12345);

        // Whole numbers from min (inclusive) to max (exclusive); equal bounds give min, swapped bounds are swapped.
        public static int Range(int min, int max)
        {
            if (max < min) { int t = min; min = max; max = t; }
            return min == max ? min : _generator.Next(min, max);
        }

        // A float between min and max, both inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)(_generator.Next(0, 16777217) / 16777216.0);
        }

        // A point spread evenly through the ball of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
