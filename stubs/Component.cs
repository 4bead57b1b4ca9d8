// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour (lifecycle, coroutines, Invoke), yield instructions. Plain behaviour so the project's scripts run outside Unity.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken, live;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        // Engine hooks for stand-in components: per-frame work after LateUpdate, and becoming enabled/active.
        protected internal virtual void EngineFrame() { }
        protected internal virtual void EngineOnEnable() { }

        internal virtual bool enabledSelf => true;

        // The object became active in hierarchy (or the component was added to an active one): Awake, then OnEnable.
        internal void Wake()
        {
            if (!awoken)
            {
                if (Engine.deferDepth > 0) { if (!Engine.pendingWake.Contains(this)) Engine.pendingWake.Add(this); return; }
                awoken = true;
                Engine.CallLifecycle(this, "Awake");
            }
            if (!live && !destroyed && enabledSelf && gameObject.activeInHierarchy)
            {
                live = true;
                Engine.CallLifecycle(this, "OnEnable");
                EngineOnEnable();
            }
        }

        internal virtual void Sleep()
        {
            if (!live) return;
            live = false;
            Engine.CallLifecycle(this, "OnDisable");
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal override bool enabledSelf => m_Enabled;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!awoken || destroyed || !gameObject.activeInHierarchy) return;
                if (value) Wake(); else Sleep();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<(string method, double time)> invokes = new List<(string, double)>();

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName, 0);
            if (m == null) { Engine.Log($"StartCoroutine: {GetType().Name} has no {methodName}"); return null; }
            Coroutine co = StartCoroutine((IEnumerator)m.Invoke(this, null));
            if (co != null) co.method = methodName;
            return co;
        }
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Engine.Log($"StartCoroutine: {name} is not active");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine };
            coroutines.Add(co);
            co.Advance();
            return co;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.ToArray()) if (c.routine == routine) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.ToArray()) if (c.method == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => invokes.Add((methodName, Engine.time + time));
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);

        internal void RunInvokes()
        {
            for (int k = 0; k < invokes.Count; k++)
            {
                var i = invokes[k];
                if (Engine.time + 1e-6 < i.time) continue;
                invokes.RemoveAt(k--);
                var m = Engine.FindMethod(GetType(), i.method, 0);
                if (m == null) Engine.Log($"Invoke: {GetType().Name} has no {i.method}");
                else Engine.Guard(() => m.Invoke(this, null));
                if (destroyed) return;
            }
        }

        internal void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Ready) c.Advance();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;  // set when started by name; StopCoroutine(name) stops only those
        internal bool done;
        internal int frame;
        internal double until;

        internal bool Ready => Time.frameCount > frame && Engine.time + 1e-6 >= until;

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        // Runs the routine up to its next wait: a WaitForSeconds, or anything else for one frame.
        internal void Advance()
        {
            bool more = false;
            if (!Engine.Guard(() => more = routine.MoveNext()) || !more) { Stop(); return; }
            if (done) return;
            frame = Time.frameCount;
            // Unlike Unity, which resumes after a yielded Coroutine only once that coroutine has
            // finished, this stub resumes after one frame for any yielded value other than
            // WaitForSeconds.
            until = routine.Current is WaitForSeconds w ? Engine.time + w.seconds : 0;
        }
    }
}
