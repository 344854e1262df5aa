// Stand-in for the Unity engine: the Input System's player input, action contexts and pointer,
// and the scene manager. The host sets where the pointer is and hands the actions to the scripts.
using UnityEngine;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        [field: SerializeField] public Camera camera { get; set; }
    }

    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        public struct CallbackContext
        {
            readonly object m_Value;

            public CallbackContext(InputActionPhase phase, object value)
            {
                this.phase = phase;
                m_Value = value;
            }

            public InputActionPhase phase { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;

            /// <summary>
            /// A value of another type gives default here, unlike Unity, which throws
            /// InvalidOperationException when the requested type does not match the control's
            /// value.
            /// </summary>
            public TValue ReadValue<TValue>() where TValue : struct => m_Value is TValue value ? value : default;
        }
    }

    public class Pointer
    {
        public static Pointer current { get; } = new();
        public Vector2Control position { get; } = new();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class Vector2Control
    {
        public Vector2 value { get; set; }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue>
    {
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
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
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static Scene GetActiveScene() => new() { name = Engine.activeScene };
    }
}
