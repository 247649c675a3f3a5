// Stands in for Unity's engine, which can't be had here: its scene loading, events, pointer events
// and UI components, as far as the game's scripts and its host program use them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        internal static readonly List<Transform> roots = new List<Transform>();

        private static Scene activeScene;
        private static string pendingScene;

        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pendingScene = sceneName;
        }

        internal static void LoadPending()
        {
            if (pendingScene == null)
            {
                return;
            }
            roots.ToList().ForEach(root => Object.DestroyImmediate(root.gameObject));
            activeScene = new Scene { name = pendingScene };
            pendingScene = null;
            // Scenes here are built by calling the action registered under the name, and an
            // unregistered name throws KeyNotFoundException; Unity instead loads scene assets
            // added to the build.
            Scenes[activeScene.name]();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public GameObject pointerDrag;
        public Vector2 position;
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
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
    }

    public class Text : Component
    {
        public string text;
    }
}
