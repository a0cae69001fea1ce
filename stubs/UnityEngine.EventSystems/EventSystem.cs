// Stand-in for UnityEngine.EventSystems (Unity UI package): UIBehaviour, EventSystem, BaseEventData, PointerEventData.
// There is no pointer raycasting: the player says what the pointer is over (pointerOverGameObject) and delivers
// pointer events to the handler interfaces itself.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_current;
        /// <summary>The scene's event system; one is made on first use when the scene has none.</summary>
        public static EventSystem current
        {
            get { if (s_current == null) s_current = new GameObject("EventSystem").AddComponent<EventSystem>(); return s_current; }
            set { s_current = value; }
        }
        void Awake() { if (s_current == null) s_current = this; }

        /// <summary>Set by the player while the pointer is over a UI element.</summary>
        public bool pointerOverGameObject;
        public GameObject currentSelectedGameObject { get; private set; }

        public bool IsPointerOverGameObject() { return pointerOverGameObject; }
        public bool IsPointerOverGameObject(int pointerId) { return pointerOverGameObject; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerDrag { get; set; }
    }
}
