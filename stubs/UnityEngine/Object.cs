// Stand-in for the Unity engine's object model (UnityEngine): named objects with instance ids, one scene
// of GameObjects, their components and parented transforms. Only what this project and its host call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int s_LastInstanceId;
        private readonly int m_InstanceId = ++s_LastInstanceId;

        public virtual string name { get; set; }

        public int GetInstanceID() => m_InstanceId;

        // The stand-in has a single scene and loads no other, so every object already outlives it.
        public static void DontDestroyOnLoad(Object target) { }

        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        // The scene: entering play empties it.
        internal static readonly List<GameObject> Scene = new();

        internal readonly List<Component> Components = new();

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Scene.Add(this);
        }

        public Transform transform => (Transform)Components[0];

        // Every object in the stand-in's scene is active.
        public static GameObject Find(string name) => Scene.Find(gameObject => gameObject.name == name);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            if (component.NeedsRectTransform && transform is not RectTransform)
            {
                Components[0] = new RectTransform { gameObject = this, ParentObject = transform.ParentObject };
            }

            return (T)Attach(component);
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        // Unity matches the class name alone.
        public Component GetComponent(string type) => Components.Find(component => component.GetType().Name == type);

        // Searches this object, then its children depth first; includeInactive changes nothing here, as
        // every object is active.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T found = GetComponent<T>();
            if (found != null) return found;

            foreach (GameObject child in Scene.Where(gameObject => gameObject.transform.ParentObject == this))
            {
                found = child.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }

            return default;
        }

        private Component Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        // UI components replace their object's Transform with a RectTransform, as in Unity.
        internal virtual bool NeedsRectTransform => false;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        // The parent is kept as its object, so it survives the parent's switch to a RectTransform.
        internal GameObject ParentObject;

        public Transform parent => ParentObject?.transform;

        public void SetParent(Transform parent, bool worldPositionStays) => ParentObject = parent?.gameObject;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get; set; }
    }
}
