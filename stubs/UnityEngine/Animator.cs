// Stand-in for Unity's Animator: keeps the state last played and its parameters; there are no clips, so nothing moves and no animation event fires.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();

        string m_State;
        bool m_Stopped;

        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;

        // Stand-in only: the name of the state last played or cross-faded to, null before any.
        public string stateName { get { return m_State; } }

        // Stand-in only: the trigger last set and not reset, null when none.
        public string lastTrigger { get; private set; }

        // Stand-in only: true after StopPlayback until the next Play or CrossFade.
        public bool playbackStopped { get { return m_Stopped; } }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            EnterState(stateName);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            CrossFade(stateName, normalizedTransitionDuration, -1, float.NegativeInfinity);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
        {
            CrossFade(stateName, normalizedTransitionDuration, layer, float.NegativeInfinity);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            EnterState(stateName);
        }

        void EnterState(string stateName)
        {
            m_State = stateName;
            m_Stopped = false;
        }

        public void StopPlayback()
        {
            m_Stopped = true;
        }

        public void Rebind()
        {
            m_State = null;
            m_Bools.Clear();
            m_Ints.Clear();
            m_Floats.Clear();
            m_Triggers.Clear();
            lastTrigger = null;
        }

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
            lastTrigger = name;
        }

        public void ResetTrigger(string name)
        {
            m_Triggers.Remove(name);
            if (lastTrigger == name)
            {
                lastTrigger = null;
            }
        }

        // Stand-in only: whether a trigger is set and not reset.
        public bool IsTriggerSet(string name)
        {
            return m_Triggers.Contains(name);
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool v;
            return m_Bools.TryGetValue(name, out v) && v;
        }

        public void SetInteger(string name, int value)
        {
            m_Ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int v;
            return m_Ints.TryGetValue(name, out v) ? v : 0;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float v;
            return m_Floats.TryGetValue(name, out v) ? v : 0f;
        }
    }
}
