// Stands in for the Unity engine's random number source (UnityEngine.Random), on System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _random = new System.Random();

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
        }

        // Upper end excluded; an empty range gives its lower end.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
        }
    }
}
