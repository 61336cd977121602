// Stand-in for UnityEngine.UI's Selectable, the base of the controls (engine stand-in; no Unity here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private Graphic m_TargetGraphic;
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        private bool m_Interactable = true;

        // A control made without a graphic gets an Image, as Unity's menu makes one.
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                    m_TargetGraphic = GetComponent<Graphic>();
                if (m_TargetGraphic == null)
                    m_TargetGraphic = gameObject.AddComponent<Image>();
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // Controls here use the animation transition, so one without an Animator gets one.
        public Animator animator
        {
            get
            {
                var found = GetComponent<Animator>();
                return found != null ? found : gameObject.AddComponent<Animator>();
            }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }
    }
}
