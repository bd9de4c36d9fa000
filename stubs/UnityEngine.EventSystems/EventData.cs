// Stands in for UnityEngine.EventSystems' event data types.
namespace UnityEngine.EventSystems
{
    public enum MoveDirection { Left, Up, Right, Down, None }

    public abstract class AbstractEventData { }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem eventSystem;
        private GameObject selected;
        private bool selectedSet;

        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

        /// <summary>
        /// The selection this event is about: the event system's one until the sender sets its own
        /// (the Tilt Five event data fill in their player's selection).
        /// </summary>
        public GameObject selectedObject
        {
            get => selectedSet ? selected : eventSystem?.currentSelectedGameObject;
            set { selected = value; selectedSet = true; }
        }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 moveVector { get; set; }
        public MoveDirection moveDir { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}
