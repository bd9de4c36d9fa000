/*
 * Copies the target's position every frame; rotation is left alone.
 */
using UnityEngine;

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
