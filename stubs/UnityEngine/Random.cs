// Stand-in for UnityEngine.Random: random numbers from one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random sRandom = new System.Random();

        public static float Range(float min, float max) { return min + (float)sRandom.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }
    }
}
