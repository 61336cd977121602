// Stand-in for UnityEngine.UI's Text (engine stand-in; no Unity here; nothing is drawn).
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public FontStyle fontStyle { get; set; }

        public float lineSpacing { get; set; } = 1f;

        public TextAnchor alignment { get; set; }

        public bool resizeTextForBestFit { get; set; }

        public int resizeTextMaxSize { get; set; } = 40;
    }
}
