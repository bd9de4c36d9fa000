// Stands in for UnityEngine.EventSystems' EventSystem, UIBehaviour and input module bases.
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        [SerializeField] private GameObject m_FirstSelected;
        private bool selecting;

        /// <summary>Set when an event system is enabled, cleared when it is disabled.</summary>
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting)
            {
                Debug.LogError($"Attempting to select {selected} while already selecting an object.");
                return;
            }
            if (selected == currentSelectedGameObject) return;
            selecting = true;
            try
            {
                ExecuteEvents.Execute(currentSelectedGameObject, pointer, ExecuteEvents.deselectHandler);
                currentSelectedGameObject = selected;
                ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            }
            finally { selecting = false; }
        }

        protected virtual void OnEnable()
        {
            current = this;
            if (currentSelectedGameObject == null && m_FirstSelected != null) SetSelectedGameObject(m_FirstSelected);
        }

        protected virtual void OnDisable()
        {
            if (current == this) current = null;
        }

        /// <summary>The current event system runs the first enabled input module on its object.</summary>
        protected virtual void Update()
        {
            if (current != this) return;
            GetComponents<BaseInputModule>().FirstOrDefault(m => m.isActiveAndEnabled)?.Process();
        }
    }

    public class BaseInput : UIBehaviour
    {
        public virtual bool GetButtonDown(string buttonName) => Input.GetButtonDown(buttonName);
        public virtual float GetAxisRaw(string axisName) => Input.GetAxisRaw(axisName);
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public abstract void Process();
    }

    /// <summary>Unity's standard module, as far as the Loading scene uses it: the submit button submits the first selected object.</summary>
    public class StandaloneInputModule : BaseInputModule
    {
        [SerializeField] private string m_SubmitButton = "Submit";

        public override void Process()
        {
            var target = EventSystem.current.currentSelectedGameObject;
            if (target != null && Input.GetButtonDown(m_SubmitButton)) ExecuteEvents.Execute(target, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
    }
}
