/*
 * Keeps this object aimed at Target. Awake records the starting offset to Target and the starting
 * rotation, and Update turns the object by however far that offset has since swung.
 */
using UnityEngine;

namespace DitzelGames.FastIK
{
    public class FastIKLook : MonoBehaviour
    {
        public Transform Target;

        protected Vector3 StartDirection;
        protected Quaternion StartRotation;

        private void Awake()
        {
            if (Target == null)
            {
                return;
            }

            StartDirection = (Target.position - transform.position);
            StartRotation = transform.rotation;
        }

        private void Update()
        {
            if (Target == null)
            {
                return;
            }

            // The swing from the starting offset to the current offset is applied on top of the
            // starting rotation, in world space.
            transform.rotation = Quaternion.FromToRotation(StartDirection, Target.position - transform.position) * StartRotation;
        }
    }
}
