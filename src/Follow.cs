/*
 * Pins this object to the target's position plus a fixed offset every frame.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
    public Transform follow;
    public Vector3 offset; 
    
    void Update()
    {
        transform.position = follow.position + offset;
    }
}
