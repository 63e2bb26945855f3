// Stand-in for the Unity engine's UI and event system (not Unity's code). The host delivers a
// pointer event by calling the handler, as the event system would.
namespace UnityEngine
{
    public class Sprite : Object { }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class Button : MonoBehaviour
    {
        /// <summary>The button's target graphic.</summary>
        public Image image { get; set; }
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public float minValue { get; set; } = 0;
        public float maxValue { get; set; } = 1;
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
}
