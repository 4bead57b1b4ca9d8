// Stand-in for the Unity engine's physics (UnityEngine): colliders and rigidbodies as plain state; no simulation — the host reports contacts through Engine.Contact.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour { public bool isTrigger; }
    public class BoxCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
    public class CapsuleCollider2D : Collider2D { }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Collision2D(Collider2D other) { collider = other; }
    }

    public class Collider : Behaviour { public bool isTrigger; }
    public class BoxCollider : Collider { }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Collision(Collider other) { collider = other; }
    }

    public class Rigidbody : Component { public bool useGravity = true; }

    public static partial class Engine
    {
        /// A and B touch ("enter"), keep touching ("stay") or part ("exit"): the 2-D or 3-D trigger or collision messages go to
        /// every MonoBehaviour of both, each getting the other's collider, after the pending Starts. Nothing when either is inactive or has no enabled collider.
        public static void Contact(GameObject a, GameObject b, string phase)
        {
            string p = phase == "enter" ? "Enter" : phase == "stay" ? "Stay" : phase == "exit" ? "Exit" : throw new ArgumentException("phase: enter, stay or exit");
            RunStarts();  // as Unity runs Start before the physics step
            if (!a.activeInHierarchy || !b.activeInHierarchy) return;
            Collider2D a2 = Enabled<Collider2D>(a), b2 = Enabled<Collider2D>(b);
            Collider a3 = Enabled<Collider>(a), b3 = Enabled<Collider>(b);
            if (a2 != null && b2 != null)
            {
                bool trigger = a2.isTrigger || b2.isTrigger;
                Send(a, trigger ? "OnTrigger" + p + "2D" : "OnCollision" + p + "2D", trigger ? (object)b2 : new Collision2D(b2));
                Send(b, trigger ? "OnTrigger" + p + "2D" : "OnCollision" + p + "2D", trigger ? (object)a2 : new Collision2D(a2));
            }
            else if (a3 != null && b3 != null)
            {
                bool trigger = a3.isTrigger || b3.isTrigger;
                Send(a, trigger ? "OnTrigger" + p : "OnCollision" + p, trigger ? (object)b3 : new Collision(b3));
                Send(b, trigger ? "OnTrigger" + p : "OnCollision" + p, trigger ? (object)a3 : new Collision(a3));
            }
        }

        static T Enabled<T>(GameObject go) where T : Behaviour => go.GetComponents<T>().FirstOrDefault(c => c.enabled);
        static void Send(GameObject go, string method, object arg) => go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
    }
}
