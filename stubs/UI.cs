// Stand-in for the Unity engine: events, the UI components (Button, RawImage, ScrollRect, TextMeshProUGUI)
// and the event system. It draws nothing: a text keeps its string, an image its colour.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new();

        public void AddListener(UnityAction call) => m_Calls.Add(call);

        public void Invoke()
        {
            foreach (var call in m_Calls.ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; } = new();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class RawImage : MonoBehaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class ScrollRect : MonoBehaviour
    {
        [field: SerializeField] public float verticalNormalizedPosition { get; set; }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        // Selection for keyboard and controller navigation: nothing here navigates by it.
        public void SetSelectedGameObject(GameObject selected) { }

        void OnEnable() => current = this;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        [field: SerializeField] public string text { get; set; } = "";
        public RectTransform rectTransform => transform as RectTransform;

        public void ForceMeshUpdate() { }
    }
}
