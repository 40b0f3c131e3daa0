// Stand-in for Unity's built-in components and assets (UnityEngine, UnityEngine.UI, TMPro): no
// renderer, UI system or sound device runs here; these hold the values that src sets and reads.
using System;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class Camera : Component
    {
        /// <summary>
        /// The first camera of the scene.
        /// </summary>
        public static Camera main => Engine.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; }
        public float aspect { get; set; }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
    }

    /// <summary>
    /// A blank sprite of a given size in world units.
    /// </summary>
    public class Sprite : Object
    {
        internal Sprite()
        {
        }

        public Bounds bounds { get; internal set; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(sprite.bounds.size, transform.localScale));
    }

    public class Canvas : Component
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    /// <summary>
    /// No sound device: each sound is one line naming the clip and the volume it plays at.
    /// </summary>
    public class AudioSource : Component
    {
        public float volume { get; set; } = 1f;

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine($"[sound] {clip.name} at volume {volume}");
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text { get; set; }
    }
}
