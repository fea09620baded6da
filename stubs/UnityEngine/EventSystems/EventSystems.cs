// Stand-in for the Unity engine's EventSystems: the pointer click a raycast hands to IPointerClickHandler.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public struct RaycastResult
    {
        public Vector3 worldPosition;
    }

    public class PointerEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public InputButton button;
        public RaycastResult pointerPressRaycast;
    }
}
