// Stand-in for UnityEngine.UI's InputField (engine stand-in; no Unity here; the host types the text).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string m_Text = "";

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        // No on-screen keyboard here: the host sets the text and ends the edit at once.
        public bool isFocused
        {
            get { return false; }
        }
    }
}
