// Stands in for the Unity engine: objects, components, transforms and coroutines, written from the
// calls in src/ and the behaviours listed in shared/engine.md. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. Once destroyed it converts to false and equals null.
    /// </summary>
    public class Object
    {
        public string name;

        internal bool myDestroyed;

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && !exists.myDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
            {
                return !a && !b;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            PlayerLoop.doomed.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).myKept = true;
        }

        /// <summary>
        /// Copies the object with its children and components under the parent; references among
        /// them point to the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = PlayerLoop.CopyTree(original, parent, copies);
            foreach (Object made in copies.Values)
            {
                foreach (FieldInfo field in made.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.GetValue(made) is Object target && copies.TryGetValue(target, out Object replacement))
                    {
                        field.SetValue(made, replacement);
                    }
                }
            }
            PlayerLoop.Refresh(copy.transform);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        public readonly Transform transform;

        internal readonly List<Component> myComponents = new List<Component>();

        internal bool myActiveSelf = true;

        internal bool myKept;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this, name = name };
            myComponents.Add(transform);
            PlayerLoop.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return myActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return !myDestroyed && myActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            myComponents.Add(component);
            PlayerLoop.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in myComponents)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public void SetActive(bool value)
        {
            myActiveSelf = value;
            PlayerLoop.Refresh(transform);
        }

        /// <summary>
        /// Finds active objects only.
        /// </summary>
        public static GameObject Find(string name)
        {
            return PlayerLoop.objects.Find(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        /// <summary>
        /// The object itself and its active children, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in t.gameObject.myComponents)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            foreach (Transform child in t.myChildren)
            {
                Collect(child, found);
            }
        }
    }

    /// <summary>
    /// Position only: no rotation or scale. position is world, localPosition relative to the parent.
    /// </summary>
    public sealed class Transform : Component
    {
        internal Vector3 myLocalPosition;

        internal Transform myParent;

        internal List<Transform> myChildren = new List<Transform>();

        public Vector3 localPosition
        {
            get { return myLocalPosition; }
            set { myLocalPosition = value; }
        }

        public Vector3 position
        {
            get { return myParent == null ? myLocalPosition : myParent.position + myLocalPosition; }
            set { myLocalPosition = myParent == null ? value : value - myParent.position; }
        }

        /// <summary>
        /// Keeps the world position; an inactive parent deactivates the child in the hierarchy.
        /// </summary>
        public Transform parent
        {
            get { return myParent; }
            set
            {
                Vector3 world = position;
                myParent?.myChildren.Remove(this);
                myParent = value;
                value?.myChildren.Add(this);
                position = world;
                PlayerLoop.Refresh(this);
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool myEnabled = true;

        internal bool myAwoken;

        internal bool myLive;

        internal bool myStarted;

        internal List<Coroutine> myCoroutines = new List<Coroutine>();

        public bool enabled
        {
            get { return myEnabled; }
            set
            {
                myEnabled = value;
                PlayerLoop.Refresh(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Finds the method by name and runs it at once up to its first yield. On an inactive
        /// object it logs an error and returns null, as the engine does.
        /// </summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            if (!gameObject.activeInHierarchy)
            {
                print("Coroutine '" + methodName + "' couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            MethodInfo method = PlayerLoop.FindMethod(GetType(), methodName);
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            var routine = new Coroutine(methodName, (IEnumerator)method.Invoke(this, arguments));
            myCoroutines.Add(routine);
            PlayerLoop.Advance(this, routine);
            return routine;
        }

        /// <summary>
        /// Stops every coroutine of that name on this behaviour.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine routine in myCoroutines.FindAll(c => c.myName == methodName))
            {
                routine.myStopped = true;
                myCoroutines.Remove(routine);
            }
        }

        public void StopAllCoroutines()
        {
            PlayerLoop.StopAll(this);
        }

        public static void print(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public sealed class Coroutine
    {
        internal readonly string myName;

        internal readonly IEnumerator myRoutine;

        internal int myFrame;

        internal double myResumeAt;

        internal bool myRealtime;

        internal bool myStopped;

        internal Coroutine(string name, IEnumerator routine)
        {
            myName = name;
            myRoutine = routine;
        }
    }

    /// <summary>
    /// Waits in scaled time, so it never ends while timeScale is 0.
    /// </summary>
    public class WaitForSeconds
    {
        internal readonly float mySeconds;

        public WaitForSeconds(float seconds)
        {
            mySeconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float mySeconds;

        public WaitForSecondsRealtime(float time)
        {
            mySeconds = time;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
