// Stand-in for the Unity engine's Animator (UnityEngine): records triggers, bools, state and Rebind, and calls the clip events the host gives it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // A clip event: started by the state (Play) or trigger (SetTrigger) named start, or by being enabled when start is null.
        [Serializable]
        class ClipEvent
        {
            public string start, method;
            public float time;
        }

        [SerializeField] List<ClipEvent> events = new List<ClipEvent>();
        readonly Dictionary<ClipEvent, float> running = new Dictionary<ClipEvent, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public string LastTrigger { get; private set; }
        public string State { get; private set; }
        public int RebindCount { get; private set; }

        public void AddEvent(string start, float time, string method) => events.Add(new ClipEvent { start = start, time = time, method = method });

        public void SetTrigger(string name) { LastTrigger = name; Begin(name); }
        public void SetBool(string name, bool value) => bools[name] = value;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { State = stateName; Begin(stateName); }
        public void Rebind() { RebindCount++; running.Clear(); bools.Clear(); Begin(null); }

        void Begin(string start)
        {
            foreach (ClipEvent e in events) if (e.start == start) running[e] = e.time;
        }

        protected internal override void EngineOnEnable() { running.Clear(); Begin(null); }

        protected internal override void EngineFrame()
        {
            var due = new List<ClipEvent>();
            foreach (ClipEvent e in new List<ClipEvent>(running.Keys))
            {
                float left = running[e] - Time.deltaTime;
                if (left > 1e-4f) running[e] = left;
                else { running.Remove(e); due.Add(e); }
            }
            foreach (ClipEvent e in due) gameObject.SendMessage(e.method, null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
