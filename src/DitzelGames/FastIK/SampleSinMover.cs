/*
 * Swings the object back and forth along Dir around its Awake position, following a sine curve.
 */
using UnityEngine;

namespace DitzelGames.FastIK
{
    public class SampleSinMover : MonoBehaviour
    {
        public Vector3 Dir;

        public Vector3 Start;

        void Awake()
        {
            Start = transform.position;
        }

        void Update()
        {
            transform.position = Start + Dir * Mathf.Sin(Time.timeSinceLevelLoad);
        }
    }
}
