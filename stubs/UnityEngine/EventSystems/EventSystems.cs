// Stand-in for the Unity engine: the UI event system's base behaviour, pointer handler interfaces and pointer event data.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>
    /// Unity's constructor takes an EventSystem; this one takes none.
    /// </summary>
    public class PointerEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public InputButton button { get; set; }
    }
}
