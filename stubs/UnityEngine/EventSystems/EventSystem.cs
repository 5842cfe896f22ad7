// Stand-in for Unity's EventSystem: the current one and the selected object, with select/deselect calls.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unlike Unity's EventSystem, this one has no Update and no input modules, so it raises no
    /// pointer events itself; the host calls the handlers.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        GameObject m_CurrentSelected;
        bool m_SelectionGuard;

        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                return s_Systems.Count > 0 ? s_Systems[0] : null;
            }
            set
            {
                int index = s_Systems.IndexOf(value);
                if (index >= 0)
                {
                    s_Systems.RemoveAt(index);
                    s_Systems.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            if (selected == m_CurrentSelected)
            {
                return;
            }
            m_SelectionGuard = true;
            try
            {
                GameObject previous = m_CurrentSelected;
                if (previous != null)
                {
                    foreach (IDeselectHandler h in previous.GetComponents<IDeselectHandler>())
                    {
                        if (h is Behaviour b && !b.isActiveAndEnabled)
                        {
                            continue;
                        }
                        h.OnDeselect(pointer);
                    }
                }
                m_CurrentSelected = selected;
                if (selected != null)
                {
                    foreach (ISelectHandler h in selected.GetComponents<ISelectHandler>())
                    {
                        if (h is Behaviour b && !b.isActiveAndEnabled)
                        {
                            continue;
                        }
                        h.OnSelect(pointer);
                    }
                }
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        public override string ToString()
        {
            return "<b>Selected:</b>" + m_CurrentSelected;
        }
    }
}
