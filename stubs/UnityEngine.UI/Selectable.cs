// Stands in for UnityEngine.UI's Selectable, Navigation and Button.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode;
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
    }

    public class Selectable : UIBehaviour, IMoveHandler
    {
        private static readonly List<Selectable> enabledSelectables = new List<Selectable>();

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
        private bool groupsAllowInteraction = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }

        /// <summary>The canvas groups' state is taken on enable and at the end of each frame, as in Unity.</summary>
        public virtual bool IsInteractable() => m_Interactable && groupsAllowInteraction;

        protected virtual void OnEnable()
        {
            groupsAllowInteraction = GroupsAllowInteraction();
            enabledSelectables.Add(this);
        }

        protected virtual void OnDisable() => enabledSelectables.Remove(this);

        internal static void UpdateCanvasGroups()
        {
            foreach (var s in enabledSelectables) s.groupsAllowInteraction = s.GroupsAllowInteraction();
        }

        private bool GroupsAllowInteraction()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var groups = t.GetComponents<CanvasGroup>().Where(g => g.enabled).ToArray();
                if (groups.Any(g => !g.interactable)) return false;
                if (groups.Any(g => g.ignoreParentGroups)) break;
            }
            return true;
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            var next = eventData.moveDir switch
            {
                MoveDirection.Left => FindSelectableOnLeft(),
                MoveDirection.Right => FindSelectableOnRight(),
                MoveDirection.Up => FindSelectableOnUp(),
                MoveDirection.Down => FindSelectableOnDown(),
                _ => null,
            };
            if (next == null || next == this) return;
            // Deselect and select go straight to the two objects here. Unity's Selectable instead
            // sets the event system's selected object, which sends both and records the new
            // selection.
            ExecuteEvents.Execute(gameObject, eventData, ExecuteEvents.deselectHandler);
            ExecuteEvents.Execute(next.gameObject, eventData, ExecuteEvents.selectHandler);
        }

        public virtual Selectable FindSelectableOnLeft() => Find(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, -1);
        public virtual Selectable FindSelectableOnRight() => Find(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, 1);
        public virtual Selectable FindSelectableOnUp() => Find(m_Navigation.selectOnUp, Navigation.Mode.Vertical, -1);
        public virtual Selectable FindSelectableOnDown() => Find(m_Navigation.selectOnDown, Navigation.Mode.Vertical, 1);

        /// <summary>Explicit: the target; Automatic or this axis: the next (down/right) or previous usable sibling.</summary>
        private Selectable Find(Selectable explicitTarget, Navigation.Mode axisMode, int step)
        {
            var mode = m_Navigation.mode;
            if (mode == Navigation.Mode.Explicit) return explicitTarget;
            if (mode != Navigation.Mode.Automatic && mode != axisMode) return null;
            // Automatic and axis navigation step through siblings under the same parent in child
            // order. Unity's automatic navigation searches all selectables by screen position in
            // the move direction.
            var parent = transform.parent;
            if (parent == null) return null;
            var siblings = Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i)).ToList();
            for (int i = siblings.IndexOf(transform) + step; i >= 0 && i < siblings.Count; i += step)
            {
                var s = siblings[i].GetComponent<Selectable>();
                if (s != null && s.isActiveAndEnabled && s.IsInteractable() && s.navigation.mode != Navigation.Mode.None) return s;
            }
            return null;
        }
    }

    /// <summary>
    /// Only submit events click this Button. Unity's Button also handles left-button pointer clicks
    /// through IPointerClickHandler.
    /// </summary>
    public class Button : Selectable, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) m_OnClick.Invoke();
        }
    }
}
