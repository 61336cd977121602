// Stand-in for UnityEngine.UI's ColorBlock, a Selectable's state colours (engine stand-in; no Unity here).
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }

        /// <summary>
        /// Internal here, whereas Unity exposes defaultColorBlock publicly.
        /// </summary>
        internal static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color32(255, 255, 255, 255),
                    pressedColor = new Color32(200, 200, 200, 255),
                    disabledColor = new Color32(200, 200, 200, 128),
                };
            }
        }
    }
}
