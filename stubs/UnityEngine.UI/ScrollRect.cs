// Stands in for UnityEngine.UI.ScrollRect: a clamped normalized scroll position that reports its changes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content, m_Viewport;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [SerializeField] private Vector2 m_NormalizedPosition = new Vector2(0, 1);

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// <summary>0 is the bottom and 1 the top; a change raises onValueChanged with the new position.</summary>
        public float verticalNormalizedPosition
        {
            get => m_NormalizedPosition.y;
            set
            {
                var next = new Vector2(m_NormalizedPosition.x, Mathf.Clamp01(value));
                if (next.y == m_NormalizedPosition.y) return;
                m_NormalizedPosition = next;
                m_OnValueChanged.Invoke(next);
            }
        }
    }
}
