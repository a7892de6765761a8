// Stand-in for the Unity player loop. Not part of Unity's API: this is the part the host (the
// example program and the tests) drives in place of the Unity player. It loads a scene built in
// code, runs frames at 60 per second (Start, FixedUpdate with the physics step, Update,
// coroutines, Invoke, LateUpdate), raises the contacts the host asks for and copies prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this step, unlike Unity, whose frame time follows
        /// the real clock.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static bool loading;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<Contact> contacts = new List<Contact>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static double fixedTime;

        /// <summary>Every object, in creation order, prefabs included.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        /// <summary>The state an Animator was last told to play on that layer (for the host's inspect).</summary>
        public static string StateOf(Animator animator, int layer = 0)
        {
            return animator.GetCurrentAnimatorStateInfo(layer).state;
        }

        /// <summary>Exceptions thrown by scripts; like Unity, the loop logs them and goes on.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Set by Application.Quit; the host stops.</summary>
        public static bool quitRequested;

        /// <summary>Empties the world: objects, time, input, contacts and the loaded PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear();
            behaviours.Clear();
            bodies.Clear();
            cameras.Clear();
            routines.Clear();
            invocations.Clear();
            contacts.Clear();
            errors.Clear();
            fixedTime = 0;
            quitRequested = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Unload();
            Social.Reset();
        }

        /// <summary>Builds a scene, then wakes its objects in creation order (Awake, OnEnable), as a scene load does.</summary>
        public static void Load(Action build)
        {
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.awoken) AwakeAndEnable(mb);
            }
        }

        /// <summary>A prefab asset: kept out of the scene, copied into it by Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.asset = true;
            return go;
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (loading) return;
            bool now = go.activeInHierarchy;
            if (!wasActive && now) Wake(go.transform);
            else if (wasActive && !now) Sleep(go.transform, true);
        }

        static void Wake(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && t.gameObject.activeInHierarchy) AwakeAndEnable(mb);
            foreach (Transform child in t.children.ToArray()) Wake(child);
        }

        static void Sleep(Transform t, bool root)
        {
            if (!root && !t.gameObject.active) return;
            foreach (Component c in t.gameObject.components.ToArray())
            {
                if (c is Animator animator) animator.states.Clear();
                if (!(c is MonoBehaviour mb)) continue;
                if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                StopCoroutine(mb, null);
            }
            foreach (Transform child in t.children.ToArray()) Sleep(child, false);
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && count <= 1 && !list.Any(e => e.GetParameters().Length == count)) list.Add(m);
                }
            }
            found = list.ToArray();
            methodCache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message by name, private or public, with or without its parameter; false when there is none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo[] methods = Methods(mb.GetType(), name);
            if (methods.Length == 0) return false;
            MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? methods[0];
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                m.Invoke(mb, ps.Length == 0 ? null : new[] { ConvertArg(arg, ps[0].ParameterType) });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return true;
        }

        static object ConvertArg(object arg, Type type)
        {
            if (arg == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(arg)) return arg;
            if (type.IsEnum) return Enum.Parse(type, arg.ToString());
            return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            string where = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine("log: " + e.GetType().Name + ": " + e.Message + " " + where);
        }

        /// <summary>One frame: Start, fixed steps with physics, Update, coroutines, Invoke, LateUpdate.</summary>
        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.awoken && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            // Fixed steps catch up with the frame clock with no cap, unlike Unity, which limits
            // the time one frame may cover through Time.maximumDeltaTime.
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                PhysicsStep(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            Broadcast("Update");
            RunRoutines();
            RunInvocations();
            Broadcast("LateUpdate");
            Input.EndFrame();
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy && Methods(mb.GetType(), message).Length > 0)
                    Call(mb, message);
        }

        /// <summary>Sends a message to every active script, as Unity does with OnApplicationPause and OnApplicationQuit.</summary>
        public static void SendToAll(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.gameObject.activeInHierarchy) Call(mb, message, arg, arg != null);
        }

        // ---- coroutines and Invoke -------------------------------------------------------

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int resumeFrame;
            public double until;
            public bool realtime;
            public bool done;
        }

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { owner = owner, routine = routine };
            routines.Add(r);
            Advance(r);
            return new Coroutine { routine = routine };
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Routine r in routines)
                if (r.owner == owner && (routine == null || r.routine == routine)) r.done = true;
        }

        static void Advance(Routine r)
        {
            try
            {
                if (!r.routine.MoveNext())
                {
                    r.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Report(e);
                r.done = true;
                return;
            }
            object y = r.routine.Current;
            r.resumeFrame = Time.frameCount + 1;
            r.until = 0;
            // Only these two yields wait for time; any other value, a Coroutine, WaitForEndOfFrame
            // or a nested IEnumerator included, resumes the routine on the next frame, unlike
            // Unity, which waits for the nested routine or for the end of the frame.
            if (y is WaitForSeconds ws)
            {
                r.realtime = false;
                r.until = Time.time + ws.seconds;
            }
            else if (y is WaitForSecondsRealtime wr)
            {
                r.realtime = true;
                r.until = Time.unscaledTime + wr.waitTime;
            }
        }

        static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.done || Time.frameCount < r.resumeFrame) continue;
                if ((r.realtime ? Time.unscaledTime : Time.time) + 1e-6 < r.until) continue;
                Advance(r);
            }
            routines.RemoveAll(r => r.done);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invocations.Add(new Invocation { owner = owner, method = method, at = Time.time + delay });
        }

        static void RunInvocations()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (Time.time + 1e-6 < i.at || i.owner.destroyed) continue;
                invocations.Remove(i);
                Call(i.owner, i.method);
            }
        }

        // ---- physics and contacts ----------------------------------------------------------

        class Contact
        {
            public Collider2D a;
            public Collider2D b;
            public bool trigger;
        }

        static void PhysicsStep(float dt)
        {
            foreach (Rigidbody2D rb in bodies.ToArray())
                if (rb.gameObject.activeInHierarchy) rb.Step(dt);
            foreach (Contact c in contacts.ToArray())
            {
                if (!c.a.gameObject.activeInHierarchy || !c.b.gameObject.activeInHierarchy)
                    contacts.Remove(c);
                else
                {
                    Resolve(c, false);
                    Deliver(c, "Stay");
                }
            }
        }

        /// <summary>A collision turns back a body's speed into the other collider: bounced on entry, stopped after.</summary>
        static void Resolve(Contact c, bool entering)
        {
            if (c.trigger) return;
            float e = entering ? Math.Max(Bounciness(c.a), Bounciness(c.b)) : 0f;
            Push(c.a, c.b, e);
            Push(c.b, c.a, e);
        }

        static float Bounciness(Collider2D c) { return c.sharedMaterial != null ? c.sharedMaterial.bounciness : 0f; }

        static void Push(Collider2D self, Collider2D other, float bounciness)
        {
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb == null || rb.isKinematic) return;
            Vector2 n = Collision2D.Contact(self, other).normal;
            float into = rb.velocity.x * n.x + rb.velocity.y * n.y;
            // Only the velocity along the contact normal changes, unlike Unity's physics, which
            // also corrects positions and applies friction and mass: for example, velocity (0,-4)
            // against normal (0,1) with bounciness 0.5 gives into -4 and a new velocity of (0,2)
            // on entry, and (0,0) on later steps.
            if (into < 0) rb.velocity -= n * ((1 + bounciness) * into);
        }

        /// <summary>Starts a contact between two colliders: a collision, or a trigger when either is one.</summary>
        public static void BeginContact(Collider2D a, Collider2D b)
        {
            // A contact starts only when the host calls this, unlike Unity, whose physics finds
            // overlaps from the colliders' positions; a second call for the same ordered pair is
            // ignored.
            if (contacts.Any(c => c.a == a && c.b == b)) return;
            Contact contact = new Contact { a = a, b = b, trigger = a.isTrigger || b.isTrigger };
            contacts.Add(contact);
            Resolve(contact, true);
            Deliver(contact, "Enter");
        }

        public static void EndContact(Collider2D a, Collider2D b)
        {
            Contact contact = contacts.FirstOrDefault(c => c.a == a && c.b == b);
            if (contact == null) return;
            contacts.Remove(contact);
            Deliver(contact, "Exit");
        }

        static void Deliver(Contact c, string phase)
        {
            string message = (c.trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            Send(c.a, c.b, message, c.trigger);
            Send(c.b, c.a, message, c.trigger);
        }

        /// <summary>To the scripts on the collider's object and on the object of the body that owns it.</summary>
        static void Send(Collider2D self, Collider2D other, string message, bool trigger)
        {
            object arg = trigger ? (object)other : new Collision2D(self, other);
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component comp in go.components.ToArray())
                    if (comp is MonoBehaviour mb) Call(mb, message, arg, true);
            }
        }

        // ---- Instantiate -------------------------------------------------------------------

        /// <summary>Deep copy of a hierarchy: serialized fields copied, references inside it pointed at the copies.</summary>
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            if (!loading && copy.activeInHierarchy) Wake(copy.transform);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.localRotation = source.transform.localRotation;
            if (parent != null) copy.transform.AttachCopy(parent);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly;
                    if (!serialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Any other reference, such as an instance of a serializable class, is handed to the
            // copy as is, so original and copy share it, whereas Unity's Instantiate gives the
            // copy its own instance.
            return value;
        }
    }
}
