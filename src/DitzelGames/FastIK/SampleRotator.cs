/*
 * Spins the object about its Y axis at 90 degrees per second.
 */
using UnityEngine;

namespace DitzelGames.FastIK
{
    public class SampleRotator : MonoBehaviour
    {
        void Update()
        {
            transform.Rotate(0, Time.deltaTime * 90, 0);
        }
    }
}
