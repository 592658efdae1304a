// Stand-in for UnityEngine's Animator (Unity engine): keeps the parameters it is given; no clips exist, so Play and CrossFade show nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        // Ready once it has been enabled on an active object.
        public bool isInitialized { get { return isActiveAndEnabled; } }

        public void Play(string stateName) { }
        public void Play(string stateName, int layer, float normalizedTime) { }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { }

        // A trigger is a bool parameter that stays set until ResetTrigger.
        public void SetTrigger(string name) { _bools[name] = true; }
        public void ResetTrigger(string name) { _bools[name] = false; }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { bool v; return _bools.TryGetValue(name, out v) && v; }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public int GetInteger(string name) { int v; return _ints.TryGetValue(name, out v) ? v : 0; }
    }
}
