/*
 * Logs its configured warning against its own object on Start.
 */
using UnityEngine;

public class StingrayDummy : MonoBehaviour
{
    public string debugMessage = "Need implement";
    
    void Start()
    {
        Debug.LogWarning(debugMessage, this.gameObject);
    }
}
