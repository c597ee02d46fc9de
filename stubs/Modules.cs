// Stand-in of the Unity engine for running the scripts outside Unity: events, UI button, scenes, input
// callbacks and text, as the scripts call them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => _calls.Add(call);
        public void RemoveListener(UnityAction call) => _calls.Remove(call);

        public void Invoke() => _calls.ToList().ForEach(call => call());
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static Scene _activeScene;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        // The host's side: what a scene file holds, built in code.
        public static void Register(string sceneName, Action build) => _builders[sceneName] = build;

        public static Scene GetActiveScene() => _activeScene;

        public static void LoadScene(string sceneName)
        {
            GameObject.all.Where(g => !g.root.kept).ToList().ForEach(Object.Destroy);
            Engine.Flush();
            Scene previous = _activeScene;
            _activeScene = new Scene { name = sceneName };
            _builders[sceneName]();
            activeSceneChanged?.Invoke(previous, _activeScene);
        }
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Started,
        Performed,
        Canceled
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            private readonly object _value;

            public CallbackContext(InputActionPhase phase, object value) => (started, _value) = (phase == InputActionPhase.Started, value);

            public bool started { get; }

            public T ReadValue<T>() where T : struct => _value is T value ? value : default;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
