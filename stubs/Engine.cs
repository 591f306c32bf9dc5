// Stand-in for Unity's player loop, the part of the engine that the host runs: Awake for the scene,
// then frames of 1/60 s with Start, FixedUpdate and the 2D trigger step, Update, coroutines and
// tweens. Scripts' lifecycle methods are found by name, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        /// <summary>The hidden parent of every root object in the scene; prefabs hang under nothing.</summary>
        public static readonly GameObject Scene = new GameObject("Scene");
        static double fixedTime;
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Awake runs for the whole scene before any Start.</summary>
        public static void Load() { Awake(Scene); }

        internal static void Awake(GameObject root) {
            foreach (MonoBehaviour script in Scripts(root).Where(s => !s.awoken)) {
                script.awoken = true;
                Call(script, "Awake");
            }
        }

        /// <summary>FixedUpdate runs every 0.02 s of game time, so none while timeScale is 0.</summary>
        public static void Frame() {
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            Time.realtime += 1 / 60f;
            foreach (MonoBehaviour script in Scripts(Scene).Where(s => !s.started)) {
                script.started = true;
                Call(script, "Start");
            }
            while (fixedTime + Time.fixedDeltaTime <= Time.time) {
                fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
                Triggers();
            }
            Each("Update");
            foreach (MonoBehaviour script in Scripts(Scene))
                foreach (Routine routine in script.routines.ToArray())
                    if (script.routines.Contains(routine) && routine.Ready)
                        routine.Step(script);
            DG.Tweening.ShortcutExtensions.Step();
            Input.wasHeld = Input.held;
        }

        /// <summary>root and its descendants, active ones only, in hierarchy order.</summary>
        internal static List<GameObject> Live(GameObject root, List<GameObject> found = null) {
            found = found ?? new List<GameObject>();
            if (root.activeSelf) {
                found.Add(root);
                foreach (Transform child in root.transform.children)
                    Live(child.gameObject, found);
            }
            return found;
        }

        static List<MonoBehaviour> Scripts(GameObject root) {
            return Live(root).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(s => s.enabled).ToList();
        }

        static void Each(string method) {
            foreach (MonoBehaviour script in Scripts(Scene).Where(s => s.started))
                Call(script, method);
        }

        /// <summary>OnTriggerEnter2D reaches both objects when two enabled box colliders begin to overlap.</summary>
        static void Triggers() {
            List<BoxCollider2D> colliders = Live(Scene).SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Overlap(colliders[i], colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            var entered = now.Where(pair => !touching.Contains(pair)).ToList();
            touching = now;
            foreach (var (a, b) in entered) {
                Send(a.gameObject, b);
                Send(b.gameObject, a);
            }
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b) {
            Vector3 pa = a.transform.position, pb = b.transform.position, sa = a.transform.localScale, sb = b.transform.localScale;
            return Math.Abs(pa.x - pb.x) * 2 < a.size.x * sa.x + b.size.x * sb.x
                && Math.Abs(pa.y - pb.y) * 2 < a.size.y * sa.y + b.size.y * sb.y;
        }

        static void Send(GameObject target, Collider2D other) {
            if (target.Live && other.gameObject.Live)
                foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList())
                    Call(script, "OnTriggerEnter2D", other);
        }

        static void Call(MonoBehaviour script, string name, params object[] args) {
            if (!methods.TryGetValue((script.GetType(), name), out MethodInfo method))
                methods[(script.GetType(), name)] = method =
                    script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
