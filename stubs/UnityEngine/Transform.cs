// Stands in for UnityEngine.Transform and RectTransform: the object tree and local/world poses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentRef;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }

        public Vector3 position
        {
            get => parentRef == null ? m_LocalPosition : parentRef.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentRef == null ? m_LocalRotation : parentRef.rotation * m_LocalRotation;
            set => m_LocalRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>Scale is always one: nothing sets it.</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            var local = m_LocalPosition + m_LocalRotation * p;
            return parentRef == null ? local : parentRef.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p) =>
            Quaternion.Inverse(m_LocalRotation) * ((parentRef == null ? p : parentRef.InverseTransformPoint(p)) - m_LocalPosition);

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 0) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public Transform parent { get => parentRef; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, while Unity reorders root objects within
            // their scene.
            if (parentRef == null) return;
            parentRef.children.Remove(this);
            parentRef.children.Insert(Math.Clamp(index, 0, parentRef.children.Count), this);
        }

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.parentRef) if (t == parent) return true;
            return false;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentRef) return;
            if (parent != null && parent.IsChildOf(this)) throw new InvalidOperationException("A transform cannot be parented to itself or a child.");
            var go = gameObject;
            bool was = go.activeInHierarchy;
            var (pos, rot) = (position, rotation);
            parentRef?.children.Remove(this);
            parentRef = parent;
            parent?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            if (parent != null && parent.gameObject.sceneData != go.sceneData) go.SetScene(parent.gameObject.sceneData);
            if (was != go.activeInHierarchy && Engine.Live(go))
            {
                if (was) Engine.Deactivated(go); else Engine.Activated(go);
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);

        /// <summary>The anchors are taken as one point, so the anchored position is the local x/y.</summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

        /// <summary>
        /// Only the height is set, from sizeDelta.y; width, x and y stay zero, unlike Unity, which
        /// derives the whole rect from the anchors and sizeDelta.
        /// </summary>
        public Rect rect => new Rect { height = m_SizeDelta.y };
    }
}
