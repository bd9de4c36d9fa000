// Stands in for Cinemachine's virtual camera and target group: they hold their values; the group
// places itself at the weighted centre of its targets each frame.
using System;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }
    }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        [Serializable]
        public struct Target
        {
            public Transform target;
            public float weight, radius;
        }

        public Target[] m_Targets = new Target[0];

        private void LateUpdate()
        {
            Vector3 sum = Vector3.zero;
            float weights = 0;
            foreach (var t in m_Targets)
            {
                if (t.target == null || t.weight <= 0) continue;
                sum += t.target.position * t.weight;
                weights += t.weight;
            }
            if (weights > 0) transform.position = sum / weights;
        }
    }
}
