// Stand-in for Unity's UI (Text, Image, Button) and event system. Nothing is drawn: the host's
// "screen" command prints the texts, and a button's click is the host's "send".
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        [field: SerializeField] public Sprite sprite { get; set; }
    }

    public class Button : Behaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>No pointer is ever over the UI: the host presses UI buttons with "send".</summary>
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject() { return false; }
    }

    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
