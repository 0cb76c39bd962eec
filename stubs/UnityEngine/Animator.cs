// Stand-in for UnityEngine's Animator. Parameters are stored; a trigger enters the state that the
// controller data (triggerStates, set by whoever builds the object in place of a .controller asset)
// names for it, that state lasts its length, then the default state returns.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [System.Serializable]
        public struct TriggerState
        {
            public string trigger;
            public string state;
            public float length;
        }

        public string defaultState = "Idle";
        public TriggerState[] triggerStates = new TriggerState[0];
        readonly Dictionary<string, object> parameters = new();
        string state;
        float until;

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;

        public void SetTrigger(string name)
        {
            foreach (var t in triggerStates)
            {
                if (t.trigger == name) { state = t.state; until = Time.time + t.length; }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new(state != null && Time.time < until ? state : defaultState);
    }

    public readonly struct AnimatorStateInfo
    {
        readonly string name;
        public AnimatorStateInfo(string name) => this.name = name;
        public bool IsName(string name) => this.name == name;
        public override string ToString() => name;
    }
}
