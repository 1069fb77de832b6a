// Stand-in for the Unity engine's core (UnityEngine): the object tree, components and the
// MonoBehaviour lifecycle, written from the game's calls. Not Unity; it only lets the scripts run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Any non-null reference is true here. In Unity an object that has been destroyed also
        /// tests false.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in SceneManagement.SceneManager.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components)
                    if (c is T t) return t;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every object starts with a RectTransform. In Unity a plain GameObject gets a
            // Transform, and only UI objects get a RectTransform.
            AddComponent<RectTransform>();
            SceneManagement.SceneManager.AddRoot(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Lifecycle.HierarchyChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.name = name;
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Lifecycle.behaviours.Add(mb);
            // Like Unity, adding a behaviour to an active object calls Awake and OnEnable at once.
            // While SceneManager.building is set, this stub calls neither.
            if (activeInHierarchy && !SceneManagement.SceneManager.building && c is Behaviour b) Lifecycle.Activate(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var go in Descendants())
                if (includeInactive || go.activeInHierarchy) list.AddRange(go.components.OfType<T>());
            return list.ToArray();
        }

        internal IEnumerable<GameObject> Descendants()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var d in child.gameObject.Descendants())
                    yield return d;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new();
        Transform parentTransform;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// worldPositionStays is ignored. Unity recomputes the local position, rotation and scale
        /// when it is true; here no position changes either way.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool was = go.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else SceneManagement.SceneManager.RemoveRoot(go);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else SceneManagement.SceneManager.AddRoot(go);
            if (was != go.activeInHierarchy) Lifecycle.HierarchyChanged(go, !was);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started, onEnableCalled;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!go.activeInHierarchy || SceneManagement.SceneManager.building) return;
                if (value) Lifecycle.Activate(this);
                else Lifecycle.Deactivate(this);
            }
        }

        public bool isActiveAndEnabled => isEnabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            Lifecycle.coroutines.Add(co);
            co.Step(null);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Lifecycle.coroutines)
                if (co.owner == this && co.Holds(routine)) co.done = true;
        }

        public void StopAllCoroutines() => Lifecycle.StopCoroutines(this);

        public void Invoke(string methodName, float time)
        {
            var method = Lifecycle.FindMethod(GetType(), methodName);
            Lifecycle.invokes.Add((Time.time + time, this, method));
        }

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new();
        internal object waitingFor;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Holds(IEnumerator routine) => stack.Contains(routine);

        internal bool Ready(bool endOfFrame)
        {
            switch (waitingFor)
            {
                case WaitForEndOfFrame: return endOfFrame;
                case WaitForSeconds w: return !endOfFrame && Time.time >= w.resumeAt;
                case Coroutine c: return !endOfFrame && c.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame;
            }
        }

        internal void Step(object _)
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w) w.resumeAt = Time.time + w.seconds;
                waitingFor = y;
                return;
            }
            done = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float resumeAt;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always true in this stub. In Unity it reports whether the operation has finished. So a
        /// coroutine that yields any AsyncOperation here resumes on the next frame.
        /// </summary>
        public virtual bool isDone => true;
    }

    /// <summary>The frame loop's side of the behaviours: lifecycle calls, coroutines and Invoke.</summary>
    public static class Lifecycle
    {
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly List<MonoBehaviour> behaviours = new();
        internal static readonly List<(float at, MonoBehaviour target, MethodInfo method)> invokes = new();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        internal static void Call(Behaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, null);
                if (result is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Activate(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.onEnableCalled && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Deactivate(Behaviour b)
        {
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            Call(b, "OnDisable");
        }

        internal static void HierarchyChanged(GameObject root, bool nowActive)
        {
            if (SceneManagement.SceneManager.building) return;
            foreach (var go in root.Descendants())
            {
                if (go.activeInHierarchy != nowActive) continue;
                foreach (var b in go.components.OfType<Behaviour>().ToList())
                {
                    if (nowActive) Activate(b);
                    else
                    {
                        Deactivate(b);
                        if (b is MonoBehaviour mb) StopCoroutines(mb);
                    }
                }
            }
            if (!nowActive) EventSystems.EventSystem.current?.ForgetInactive();
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines)
                if (co.owner == owner) co.done = true;
        }

        /// <summary>Start, once, for each of these behaviours that is still active and enabled.</summary>
        internal static void Start(List<MonoBehaviour> behaviours)
        {
            foreach (var b in behaviours)
            {
                if (b.isActiveAndEnabled && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        /// <summary>One frame: time, Start and Update, Invoke, coroutines, end of frame.</summary>
        public static void Frame()
        {
            Time.Advance();
            EventSystems.EventSystem.current?.Process();
            var behaviours = Lifecycle.behaviours.Where(b => b.isActiveAndEnabled).ToList();
            Start(behaviours);
            foreach (var b in behaviours)
                if (b.isActiveAndEnabled) Call(b, "Update");
            foreach (var due in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(due);
                try
                {
                    due.method?.Invoke(due.target, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
            RunCoroutines(false);
            RunCoroutines(true);
            Input.EndFrame();
            SceneManagement.SceneManager.EndFrame();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !co.Ready(endOfFrame)) continue;
                try
                {
                    co.Step(null);
                }
                catch (Exception e)
                {
                    co.done = true;
                    Debug.LogException(e);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Reset()
        {
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
        }
    }
}
