// Stand-in for Unity's event system, video player and scene manager (UnityEngine.EventSystems,
// UnityEngine.Video, UnityEngine.SceneManagement): no pointer, decoder or scene files here.
using UnityStandIn;

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public GameObject pointerDrag { get; set; }
        public Vector2 delta { get; set; }
    }
}

namespace UnityEngine.Video
{
    /// <summary>
    /// A blank clip: only its length in seconds.
    /// </summary>
    public class VideoClip : Object
    {
        internal VideoClip()
        {
        }

        public double length { get; internal set; }
    }

    /// <summary>
    /// No decoder and no picture: preparing ends on a later frame, playing lasts the clip's length
    /// in frame time.
    /// </summary>
    public class VideoPlayer : Component
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;

        private int prepareFrame = -1;
        private double playedTime;

        public VideoClip clip { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        public void Prepare()
        {
            prepareFrame = Time.frameCount;
        }

        public void Play()
        {
            isPlaying = true;
        }

        private void Update()
        {
            if (prepareFrame >= 0 && Time.frameCount > prepareFrame)
            {
                prepareFrame = -1;
                isPrepared = true;
                prepareCompleted?.Invoke(this);
            }
            else if (isPlaying && (playedTime += Time.deltaTime) >= clip.length)
            {
                isPlaying = false;
                loopPointReached?.Invoke(this);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene activeScene;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        /// <summary>
        /// Ends the current scene's objects at the end of the frame and makes sceneName the active
        /// scene; the caller builds the new scene's objects.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject gameObject in Engine.scene)
            {
                Object.Destroy(gameObject);
            }
            activeScene = new Scene { name = sceneName };
        }
    }
}
