/*
 * Spins the object about its Z axis at 50 degrees per second.
 */
using UnityEngine;

public class Spin : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(0, 0, 50 * Time.deltaTime);
    }
}
