// Stand-in for the Unity engine (not Unity itself): UI components, events, the event system's
// messages and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public class BaseEventData { }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>Calls functor on each active and enabled component of target that is a T; false for none.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            int handled = 0;
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                handled++;
                try { functor(handler, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handled > 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are built in code: the host registers each scene's builder by name.</summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static void Register(string name, Action build) { builders[name] = build; }

        /// <summary>At the start of the next frame, destroys every object not kept by DontDestroyOnLoad and builds the scene.</summary>
        public static void LoadScene(string name)
        {
            if (!builders.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            Engine.pendingScene = name;
        }

        internal static void Build(string name) { builders[name](); }
    }
}
