// Stands in for Unity's objects, components and player loop: the messages, coroutines and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object o) => base.Equals(o);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Unlike Unity, which defers destruction to the end of the frame and can destroy a single
        /// component, this acts at once and casts to GameObject, so a Component argument throws;
        /// OnDisable and OnDestroy are never sent.
        /// </summary>
        public static void Destroy(Object o)
        {
            GameObject g = (GameObject)o;
            g.SetActive(false);
            Host.objects.Remove(g);
            g.destroyed = true;
            foreach (Component c in g.components) {
                c.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object o)
        {
            ((GameObject)o).kept = true;
        }

        public static T FindObjectOfType<T>() => Host.All<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public Transform transform;
        public int layer;
        public bool activeSelf { get; private set; } = true;
        internal bool kept;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour b) {
                b.Send("Awake");
                b.Send("OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            if (value == activeSelf) {
                return;
            }
            activeSelf = value;
            if (value) {
                foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) {
                    b.Send("OnEnable");
                }
            }
            else {
                Host.routines.RemoveAll(r => r.owner.gameObject == this);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localPosition { get => position; set => position = value; }

        /// <summary>
        /// With no parent or rotation, localPosition is the world position and this only undoes
        /// translation and scale, where Unity's Transform applies the whole hierarchy.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            return new Vector3((p.x - position.x) / localScale.x, (p.y - position.y) / localScale.y, (p.z - position.z) / localScale.z);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal void Send(string message)
        {
            if (!destroyed && gameObject.activeSelf) {
                // A Start or other message declared as IEnumerator is only invoked and its
                // iterator dropped, whereas Unity runs it as a coroutine.
                GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
            }
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Host.Step(new Host.Routine { owner = this, body = routine });
        }

        public void StopAllCoroutines()
        {
            Host.routines.RemoveAll(r => r.owner == this);
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    // Not Unity's: the host's side of the engine, that starts the game and runs its frames.
    public static class Host
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        static int frame;
        static float clock, fixedClock;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float until;
        }

        internal static List<T> All<T>() => objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToList();

        public static void Start(params (string name, Action build)[] scenes)
        {
            foreach (GameObject g in objects.ToArray()) {
                Object.Destroy(g);
            }
            Input.keys.Clear();
            Input.lastKeys.Clear();
            Time.timeScale = 1;
            Application.quit = false;
            SceneManager.buildList = scenes;
            SceneManager.LoadScene(0);
            SceneManager.LoadPending();
        }

        public static void Frame(float seconds = 0.02f)
        {
            frame++;
            Time.unscaledDeltaTime = seconds;
            fixedClock += seconds * Time.timeScale;
            while (fixedClock >= Time.fixedDeltaTime) {
                fixedClock -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
                foreach (Rigidbody2D body in All<Rigidbody2D>()) {
                    body.Step(Time.fixedDeltaTime);
                }
            }
            Time.deltaTime = seconds * Time.timeScale;
            clock += Time.deltaTime;
            Send("Update");
            // Only null, WaitForSeconds and WaitForEndOfFrame are ever resumed; a routine yielding
            // anything else, such as a nested IEnumerator, stays parked for good, unlike Unity.
            Resume(r => r.body.Current == null ? r.frame < frame : r.body.Current is WaitForSeconds && clock >= r.until);
            Send("LateUpdate");
            Resume(r => r.body.Current is WaitForEndOfFrame);
            SceneManager.LoadPending();
            Input.lastKeys = new HashSet<KeyCode>(Input.keys);
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => !b.started)) {
                b.started = true;
                b.Send("Start");
            }
            foreach (MonoBehaviour b in All<MonoBehaviour>()) {
                b.Send(message);
            }
        }

        static void Resume(Func<Routine, bool> ready)
        {
            foreach (Routine r in routines.Where(ready).ToList()) {
                if (routines.Contains(r)) {
                    Step(r);
                }
            }
        }

        internal static void Step(Routine r)
        {
            routines.Remove(r);
            if (r.body.MoveNext()) {
                r.frame = frame;
                r.until = clock + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
                routines.Add(r);
            }
        }
    }
}
