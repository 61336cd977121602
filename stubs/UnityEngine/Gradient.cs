// Stand-in for UnityEngine's Gradient (engine stand-in; no Unity here).
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        // Colour keys (time, colour); like a new Unity gradient it starts white at both ends.
        private float[] times = { 0f, 1f };
        private Color[] colors = { Color.white, Color.white };

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            if (time <= times[0])
            {
                return colors[0];
            }
            for (var i = 1; i < times.Length; i++)
            {
                if (time <= times[i])
                {
                    var t = (time - times[i - 1]) / Math.Max(times[i] - times[i - 1], 1e-6f);
                    return Color.Lerp(colors[i - 1], colors[i], t);
                }
            }
            return colors[colors.Length - 1];
        }
    }
}
