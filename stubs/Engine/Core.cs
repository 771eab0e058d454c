// Stand-in for the Unity engine (UnityEngine): only the members the project's scripts call, and the
// player loop that loads a scene and runs its frames. Transforms keep their world pose each; a
// parent only holds its children and passes on its inactive state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None }

    public class Object
    {
        public virtual string name { get; set; }

        // The components of type T on the loaded scene's active objects.
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
        {
            var found = new List<T>();
            foreach (var gameObject in PlayerLoop.objects)
                foreach (var component in gameObject.components)
                    if (component is T t && gameObject.activeInHierarchy)
                        found.Add(t);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object { }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public string tag;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        // Joins the loaded scene, as in Unity.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (component is T t)
                    return t;
            return default;
        }

        public void SetActive(bool value) => activeSelf = value;

        public static GameObject Find(string name) => PlayerLoop.objects.Find(o => o.activeInHierarchy && o.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => PlayerLoop.objects.Find(o => o.activeInHierarchy && o.tag == tag);
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new();
        private Transform _parent;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 localEulerAngles { set => eulerAngles = value; }

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

        // foreach over a transform gives its children.
        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 position => transform.position;

        public void Move(Vector3 position, Quaternion rotation)
        {
            transform.position = position;
            transform.rotation = rotation;
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Cubemap : Texture { }

    // Keeps what is set on it; nothing is drawn.
    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new();

        public void SetColor(string name, Color value) => properties[name] = value;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public void SetFloat(string name, float value) => properties[name] = value;
        public Color GetColor(string name) => Get<Color>(name);
        public Texture GetTexture(string name) => Get<Texture>(name);
        public float GetFloat(string name) => Get<float>(name);

        private T Get<T>(string name) => properties.TryGetValue(name, out var value) ? (T)value : default;
    }

    // Renders nothing; counts the renders asked of it.
    public class ReflectionProbe : Behaviour
    {
        public int renderCount;

        public int RenderProbe() => ++renderCount;
    }

    // No renderer stands behind this: gizmos draw nothing.
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    // Only the editor's inspector reads the range, and there is no inspector here.
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
    }

    public enum TouchPhase { }

    public enum TouchType { }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    // The touches of this frame, set by the player stand-in.
    public static class Input
    {
        public static readonly List<Touch> touches = new();
        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Application
    {
        public static void Quit() => PlayerLoop.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // The Unity player's part: loads a scene, then runs frames. Messages such as Start and Update are
    // private methods, found by name as Unity does, and sent only to active objects.
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new();
        private static double fixedTime;
        public static bool quit;

        // Unloads the previous scene with its tweens and input, builds the new one, then sends Awake
        // to every component and Start to every one.
        public static void Load(Action build)
        {
            Send("OnDisable");
            objects.Clear();
            DOTween.Clear();
            Input.touches.Clear();
            quit = false;
            fixedTime = 0;
            build();
            Send("Awake");
            Send("Start");
        }

        // FixedUpdate as often as the frame's time holds, then Update, the tweens and LateUpdate.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            for (fixedTime += deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
                Send("FixedUpdate");
            Send("Update");
            DOTween.Update(deltaTime);
            Send("LateUpdate");
        }

        private static void Send(string message)
        {
            foreach (var gameObject in objects.ToArray())
                foreach (var component in gameObject.components.ToArray())
                    if (component is MonoBehaviour && gameObject.activeInHierarchy)
                        for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                        {
                            var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                            if (method != null)
                            {
                                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
                                break;
                            }
                        }
        }
    }
}
