// Stand-in for the Unity engine's core (UnityEngine): no engine runs here, so this holds only the
// members that src, the example and the tests call, written from those callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        /// <summary>
        /// Clones a GameObject with its components, children and field values; references to parts
        /// of the original point to the clone's parts. The clone's Awake runs.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<object, object>();
            // This stub casts original to GameObject, so passing a component throws
            // InvalidCastException, unlike Unity, which clones the component's GameObject and
            // returns the clone's component.
            GameObject clone = GameObject.Copy((GameObject)(Object)original, map);
            foreach (var pair in map.Where(p => p.Key is Component))
            {
                for (Type type = pair.Key.GetType(); type != typeof(object); type = type.BaseType)
                {
                    // Every instance field, private and non-serialized ones included, is copied
                    // here, whereas Unity copies only serialized fields.
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                    }
                }
            }
            clone.transform.SetParent(parent, false);
            foreach (Component component in map.Values.OfType<Component>())
            {
                Engine.Call(component, "Awake");
            }
            return (T)(Object)clone;
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value != null && map.TryGetValue(value, out object mapped) ? mapped : value;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Frame removes only destroyed GameObjects, so destroying a component has no effect in
            // this stub, unlike Unity, which removes the component.
            Engine.doomed.Add(obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.scene.Add(this);
            Add(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is called here, unlike Unity.
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = Add(componentType);
            Engine.Call(component, "Awake");
            return component;
        }

        private Component Add(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal static GameObject Copy(GameObject original, Dictionary<object, object> map)
        {
            var clone = new GameObject(original.name, original.transform.GetType()) { activeSelf = original.activeSelf };
            map[original] = clone;
            foreach (Component component in original.components)
            {
                map[component] = component is Transform ? clone.transform : clone.Add(component.GetType());
            }
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, map);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Calls the method by its name once time seconds of frames have passed.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Engine.invoked.Add((this, methodName, Engine.clock + time));
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // This stub runs no Awake or OnEnable on the new instance, unlike Unity.
            return Activator.CreateInstance<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        private List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            // Parent rotation and scale are ignored here: with a parent scaled by 2, Unity would
            // double the local offset, while this stub adds it unchanged.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 left => new Vector3(-1f, 0f, 0f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            // This stub uses System.Random, so a seed gives other numbers than the same seed in
            // Unity.
            random = new System.Random(seed);
        }

        /// <summary>
        /// The upper bound is exclusive.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    public enum KeyCode
    {
        RightArrow,
        LeftArrow
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>
        /// True only in the frame in which the key was pressed.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
