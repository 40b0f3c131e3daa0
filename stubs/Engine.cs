// Stand-in for what the Unity engine does that Unity has no public member for: running a frame,
// pressing a key, a pointer drag, setting a serialized field, importing blank assets, and keeping
// a prefab out of the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Video;

namespace UnityStandIn
{
    public static class Engine
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly HashSet<UnityEngine.Object> doomed = new HashSet<UnityEngine.Object>();
        private static readonly HashSet<Component> started = new HashSet<Component>();
        internal static readonly List<(Component component, string method, float time)> invoked = new List<(Component, string, float)>();
        internal static float clock;

        /// <summary>
        /// Start for each component new to the scene, then Update for each, then the invokes that
        /// are due; destroys take effect at the end, and pressed keys are released.
        /// </summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            Time.frameCount++;
            clock += deltaTime;
            List<Component> live = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
            foreach (Component component in live.Where(started.Add).ToList())
            {
                Call(component, "Start");
            }
            foreach (Component component in live)
            {
                Call(component, "Update");
            }
            foreach (var call in invoked.Where(c => c.time <= clock).ToList())
            {
                invoked.Remove(call);
                if (!call.component.gameObject.destroyed)
                {
                    Call(call.component, call.method);
                }
            }
            foreach (GameObject gameObject in doomed.OfType<GameObject>().ToList())
            {
                Remove(gameObject);
            }
            doomed.Clear();
            Input.pressed.Clear();
        }

        public static void Press(KeyCode key)
        {
            Input.pressed.Add(key);
            Frame();
        }

        /// <summary>
        /// Drags item onto target (null: onto nothing) in one frame, in the event system's order.
        /// </summary>
        public static void Drag(GameObject item, GameObject target, Vector2 delta = default)
        {
            var eventData = new PointerEventData { pointerDrag = item, delta = delta };
            Send<IPointerDownHandler>(item, h => h.OnPointerDown(eventData));
            Send<IBeginDragHandler>(item, h => h.OnBeginDrag(eventData));
            Send<IDragHandler>(item, h => h.OnDrag(eventData));
            Send<IDropHandler>(target, h => h.OnDrop(eventData));
            Send<IEndDragHandler>(item, h => h.OnEndDrag(eventData));
            Frame();
        }

        /// <summary>
        /// Sets a field by its name, as a scene load does for [SerializeField] private fields.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, Members).SetValue(target, value);
        }

        public static Sprite Sprite(string name, float width, float height)
        {
            return new Sprite { name = name, bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0f)) };
        }

        public static AudioClip Sound(string name)
        {
            return new AudioClip { name = name };
        }

        public static VideoClip Video(string name, double seconds)
        {
            return new VideoClip { name = name, length = seconds };
        }

        /// <summary>
        /// Takes the object and its children out of the scene: a prefab gets no frames.
        /// </summary>
        public static void Prefab(GameObject gameObject)
        {
            scene.Remove(gameObject);
            foreach (Transform child in gameObject.transform)
            {
                Prefab(child.gameObject);
            }
        }

        internal static void Call(Component component, string method)
        {
            component.GetType().GetMethod(method, Members)?.Invoke(component, null);
        }

        private static void Send<T>(GameObject gameObject, Action<T> handle)
        {
            foreach (T handler in gameObject?.components.OfType<T>().ToList() ?? new List<T>())
            {
                handle(handler);
            }
        }

        private static void Remove(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform)
            {
                Remove(child.gameObject);
            }
            gameObject.destroyed = true;
            scene.Remove(gameObject);
            gameObject.transform.SetParent(null);
        }
    }
}
