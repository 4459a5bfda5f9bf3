namespace Utility
{
    public static class Random
    {
        /// <summary>
        /// A whole number from min to max - 1 (max excluded).
        /// </summary>
        public static int GetRandom(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }
    }
}
