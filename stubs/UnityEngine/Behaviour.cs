// Stand-in for Unity's Behaviour: a component that can be enabled and disabled (OnEnable/OnDisable on the change).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (!destroyed)
                {
                    EnabledChanged();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        internal void SetEnabledRaw(bool value)
        {
            isEnabled = value;
        }

        internal virtual void EnabledChanged()
        {
        }
    }
}
