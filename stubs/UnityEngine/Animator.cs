// Stand-in for Unity's Animator: per-instance parameters and a controller of named states with triggers, behaviours and animation events.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Has no fields here, unlike Unity's AnimatorStateInfo, so behaviours cannot read the state's
    /// name hash, length or normalized time.
    /// </summary>
    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>
    /// Built by the host: each state has a name, a length, the trigger that enters it, its behaviours and its events.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public class State
        {
            public string name;
            public float length;
            public string trigger;
            public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
            public AnimationEvent[] events = new AnimationEvent[0];
        }

        public List<State> states = new List<State>();
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        RuntimeAnimatorController.State current;
        string pending;
        float stateTime;
        int firedEvents;

        /// <summary>
        /// The last state played or entered, listed or not.
        /// </summary>
        public string currentStateName { get; private set; }

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;

        public void SetTrigger(string name) => triggers.Add(name);

        /// <summary>
        /// Layer and normalizedTime are ignored; the state always starts from its beginning on the
        /// next Step, whereas Unity starts it at the given normalized time.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            currentStateName = stateName;
            pending = stateName;
        }

        internal void Step()
        {
            if (runtimeAnimatorController == null)
            {
                return;
            }
            foreach (RuntimeAnimatorController.State s in runtimeAnimatorController.states)
            {
                if (s.trigger != null && triggers.Remove(s.trigger))
                {
                    Enter(s);
                }
            }
            if (pending != null)
            {
                RuntimeAnimatorController.State s = runtimeAnimatorController.states.Find(x => x.name == pending);
                pending = null;
                if (s != null)
                {
                    Enter(s);
                }
            }
            if (current == null)
            {
                return;
            }
            stateTime += Time.deltaTime;
            while (firedEvents < current.events.Length && current.events[firedEvents].time <= stateTime)
            {
                Engine.SendMessage(gameObject, current.events[firedEvents++].functionName);
            }
            // When its length runs out the state simply ends and the animator is left with no
            // state, rather than looping or transitioning as in Unity.
            if (current != null && stateTime >= current.length)
            {
                Exit();
            }
        }

        void Enter(RuntimeAnimatorController.State s)
        {
            if (current != null)
            {
                Exit();
            }
            current = s;
            currentStateName = s.name;
            stateTime = 0f;
            firedEvents = 0;
            foreach (StateMachineBehaviour b in s.behaviours)
            {
                b.OnStateEnter(this, new AnimatorStateInfo(), 0);
            }
        }

        void Exit()
        {
            RuntimeAnimatorController.State s = current;
            current = null;
            foreach (StateMachineBehaviour b in s.behaviours)
            {
                b.OnStateExit(this, new AnimatorStateInfo(), 0);
            }
        }
    }
}
