// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement) and its player loop, which are
// not to be had here: only the members that src/, host/ and the tests call. Engine.Frame keeps the order of
// events that the scripts rely on; the host builds the scenes and calls it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>Copies the object with its components and children into the scene.</summary>
        public static GameObject Instantiate(GameObject original) => original.Copy(null);

        /// <summary>The object leaves the scene at the end of the frame.</summary>
        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>A RectTransform takes the place of the Transform, as in Unity.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            if (component is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.GetComponents<T>()).ToArray();

        /// <summary>This object, then its children depth first, in sibling order.</summary>
        public IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name);

        /// <summary>Calls the method by name on each script of the object, as a UI button or an animation event does.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (GetComponents<MonoBehaviour>().Count(b => b.Call(methodName, value)) == 0)
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag };
            copy.components = components.Select(c => c.Clone(copy)).ToList();
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        internal Component Clone(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal bool Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, the error is logged and the frame goes on.
                Debug.Log(e.InnerException);
            }
            return method != null;
        }
    }

    /// <summary>localPosition is relative to the parent; position is world.</summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetSiblingIndex(int index)
        {
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(index, this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float length = Mathf.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            return length <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / length);
        }
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => MathF.Sqrt(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Screen
    {
        public static int width;
    }

    /// <summary>The host sets the pointer; a press or release counts in one frame only.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool pressed, released;
        public static bool GetMouseButtonDown(int button) => pressed;
        public static bool GetMouseButtonUp(int button) => released;
    }

    public record struct Ray(Vector3 origin, Vector3 direction);

    /// <summary>Maps a screen pixel to the same world point.</summary>
    public class Camera : Component
    {
        public static Camera main = new Camera();
        public Ray ScreenPointToRay(Vector3 position) => new Ray(position, Vector3.forward);
    }

    public class Collider2D : Component { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    public class RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>Hits the box, times its object's scale, that holds the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D
        {
            collider = Engine.objects.Select(g => g.GetComponent<BoxCollider2D>()).FirstOrDefault(c => c != null
                && Math.Abs(origin.x - c.transform.position.x) <= c.size.x * c.transform.localScale.x / 2
                && Math.Abs(origin.y - c.transform.position.y) <= c.size.y * c.transform.localScale.y / 2)
        };
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class LineRenderer : Component
    {
        public Color startColor, endColor;
        Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) => Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    /// <summary>Records and prints its bools and triggers.</summary>
    public class Animator : Component
    {
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string trigger;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            Debug.Log(gameObject.name + ": " + name + " = " + value);
        }

        public void SetTrigger(string name)
        {
            trigger = name;
            Debug.Log(gameObject.name + ": " + name);
        }
    }

    public class AudioClip : Object { }

    /// <summary>Needs no sound device: a play is only recorded.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept as key=value lines in a file in the working folder.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";

        static Dictionary<string, int> Read() => File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key) => Read().GetValueOrDefault(key);
        public static void DeleteAll() => File.Delete(file);

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class SerializeField : Attribute { }

    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
        internal string sceneName;
    }

    /// <summary>The player loop. The host gives it the scene builder and steps it.</summary>
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        public static Action<string> build;
        public static string scene;

        /// <summary>The current scene's objects go and the builder for the name runs.</summary>
        public static void Load(string sceneName)
        {
            objects.Clear();
            destroyed.Clear();
            scene = sceneName;
            build(sceneName);
        }

        /// <summary>
        /// New behaviours get OnEnable, then Start, before anything else; then the UI event, if any, and Update
        /// on every behaviour, then the tweens advance, then destroys and a pending scene switch happen.
        /// </summary>
        public static void Frame(float deltaTime, Action uiEvent = null)
        {
            Time.deltaTime = deltaTime;
            for (List<MonoBehaviour> fresh; (fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0;)
            {
                fresh.ForEach(b => { b.started = true; b.Call("OnEnable"); });
                fresh.ForEach(b => b.Call("Start"));
            }
            uiEvent?.Invoke();
            Behaviours().ForEach(b => b.Call("Update"));
            LeanTween.update(deltaTime);
            foreach (GameObject gone in destroyed)
            {
                gone.transform.parent?.children.Remove(gone.transform);
                objects.RemoveAll(gone.Tree().Contains);
            }
            destroyed.Clear();
            Input.pressed = Input.released = false;
            AsyncOperation load = SceneManager.loading;
            if (load != null && load.allowSceneActivation)
            {
                SceneManager.loading = null;
                Load(load.sceneName);
            }
        }

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static AsyncOperation loading;

        /// <summary>The scene switches at the end of the frame in which allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => loading = new AsyncOperation { sceneName = sceneName };
    }
}
