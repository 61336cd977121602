// Stand-in for UnityEngine's Gradient (engine stand-in; no Unity here).
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        // A blank gradient, as a new Unity one: white from end to end.
        public Color Evaluate(float time)
        {
            return Color.white;
        }
    }
}
