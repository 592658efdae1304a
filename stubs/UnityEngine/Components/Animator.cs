// Stand-in for UnityEngine's Animator (Unity engine): keeps the parameters it is given and plays the states of its
// controller (an engine asset): Resources/<controller>.json, named by the placeholder view's "controller", gives each
// state's clip length, the state that follows when the clip ends ("next") and the clip's animation events, which reach
// the scripts on the Animator's object as the clip passes them. A trigger that names a state plays it (from any state).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal sealed class Clip
        {
            public float Length { get; set; }
            public string Next { get; set; }
            public List<Event> Events { get; set; }
        }

        internal sealed class Event
        {
            public float Time { get; set; }
            public string Function { get; set; }
            public int? Int { get; set; }
        }

        private static readonly Dictionary<string, Dictionary<string, Clip>> s_Controllers = new Dictionary<string, Dictionary<string, Clip>>();

        internal string m_Controller;   // set from the placeholder's view
        private string _state;
        private float _stateTime;
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        // Ready once it has been enabled on an active object, and still while the component is disabled (the dizzy state
        // disables it and the next state enables it again); not while its object is inactive.
        private bool _initialized;
        public bool isInitialized { get { _initialized |= isActiveAndEnabled; return _initialized && gameObject.activeInHierarchy; } }

        public void Play(string stateName) { Play(stateName, 0, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Clip clip;
            _state = Clips() != null && Clips().TryGetValue(stateName, out clip) ? stateName : null;
            _stateTime = _state == null ? 0f : normalizedTime * Clips()[_state].Length;
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName); }

        // A trigger is a bool parameter that stays set until ResetTrigger, or until it plays the state it names.
        public void SetTrigger(string name) { _bools[name] = true; }
        public void ResetTrigger(string name) { _bools[name] = false; }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { bool v; return _bools.TryGetValue(name, out v) && v; }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public int GetInteger(string name) { int v; return _ints.TryGetValue(name, out v) ? v : 0; }

        private Dictionary<string, Clip> Clips()
        {
            if (m_Controller == null) return null;
            Dictionary<string, Clip> clips;
            if (!s_Controllers.TryGetValue(m_Controller, out clips))
            {
                var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
                s_Controllers[m_Controller] = clips = JsonSerializer.Deserialize<Dictionary<string, Clip>>(File.ReadAllText(Path.Combine(Resources.Root, m_Controller + ".json")), options);
            }
            return clips;
        }

        // The animation update (after the scripts' Update): triggers, then the clip's time, its events and its end.
        private void LateUpdate()
        {
            var clips = Clips();
            if (clips == null) return;
            foreach (var name in new List<string>(_bools.Keys))
                if (_bools[name] && clips.ContainsKey(name)) { _bools[name] = false; Play(name); }
            if (_state == null) return;
            var state = _state;
            var clip = clips[state];
            float from = _stateTime, to = _stateTime + Time.deltaTime;
            if (from >= clip.Length) return;
            _stateTime = to;
            bool ends = to >= clip.Length;
            foreach (var e in clip.Events ?? new List<Event>())
            {
                if (e.Time < from || e.Time >= to && !(ends && e.Time <= clip.Length)) continue;
                if (e.Int.HasValue) gameObject.SendMessage(e.Function, e.Int.Value);
                else gameObject.SendMessage(e.Function);
                if (_state != state || _stateTime != to || !isActiveAndEnabled) return;   // a receiver played another state
            }
            if (ends && clip.Next != null) Play(clip.Next);
        }
    }
}
