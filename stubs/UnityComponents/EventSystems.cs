// Stand-in for Unity's UnityEngine.EventSystems (event data, UIBehaviour): plain, no rendering.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerDrag;
        public Vector2 position;
        public Camera pressEventCamera;
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
