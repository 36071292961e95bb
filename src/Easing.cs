using UnityEngine;

public static class Easing
{
    public static class Circular
    {
        /// <summary>
        /// Fast at first, slowing to a stop: 0 at k 0, 1 at k 1.
        /// </summary>
        public static float Out(float k)
        {
            return Mathf.Sqrt(1.0f - (k - 1.0f) * (k - 1.0f));
        }
    }
}
