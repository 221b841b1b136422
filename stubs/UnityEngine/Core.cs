// A stand-in for the Unity engine, not the engine itself: game objects, components and the frame
// loop, with only the members that the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public bool activeSelf { get; private set; } = true;
        // Every object gets a RectTransform, so UI objects can be cast to it as in Unity.
        public Transform transform { get; } = new RectTransform();

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            Engine.components.Add(component);
            return component;
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.Euler(0f, 0f, 0f);

        private Transform m_parent;
        private readonly List<Transform> m_children = new List<Transform>();

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                m_parent?.m_children.Remove(this);
                m_parent = value;
                value?.m_children.Add(this);
            }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public void Rotate(float x, float y, float z)
        {
            Vector3 e = rotation.eulerAngles;
            rotation = Quaternion.Euler(e.x + x, e.y + y, e.z + z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    /// <summary>
    /// The engine's part that the host drives: Awake and Start on every behaviour, then one frame
    /// at a time Update on each enabled behaviour whose object is active, found by name as Unity
    /// does.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Component> components = new List<Component>();

        public static void Reset()
        {
            components.Clear();
            Time.time = 0f;
            Time.timeScale = 1f;
        }

        public static void Start()
        {
            Call("Awake", false);
            Call("Start", false);
        }

        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Call("Update", true);
            Input.mouseDown = Input.mouseUp = false;
        }

        private static void Call(string method, bool onlyActive)
        {
            foreach (Component c in components.ToArray())
            {
                Behaviour b = c as Behaviour;
                MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (b != null && m != null && (!onlyActive || (b.enabled && b.gameObject.activeInHierarchy)))
                {
                    ((Action)m.CreateDelegate(typeof(Action), c))();
                }
            }
        }
    }
}
