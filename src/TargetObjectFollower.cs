using UnityEngine;

/// <summary>
/// Moves this object to the target's position every frame.
/// </summary>
public class TargetObjectFollower : MonoBehaviour
{
    public Transform target;

    private void Update()
    {
        if (target != null)
        {
            transform.position = target.position;
        }
    }
}
