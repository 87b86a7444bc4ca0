/*
 * Bends a chain of joints so the last joint reaches toward targ. Each frame it resets the joints
 * to their Start rotations, then runs several passes that turn each joint from the tip toward the
 * root.
 */
using UnityEngine;

public class iksolveranim : MonoBehaviour
{
    public GameObject[] joints;
    public Quaternion[] rot;
    public GameObject targ;
    Vector3 tpos;
    public bool done;
    [SerializeField] private int Mtries = 10;
    [SerializeField] private float epsilon = 0.1f;
    [SerializeField] private int tries;
    // Start is called before the first frame update
    void Start()
    {
        rot = new Quaternion[joints.Length];
        for (int i = 0; i < joints.Length; i++)
        {
            rot[i] = joints[i].transform.rotation;
        }
        tpos = targ.transform.position;
    }

    void LateUpdate()
    {
        for (int i = 0; i < joints.Length; i++)
            joints[i].transform.rotation = rot[i]; // initial orientation of joints for the inverse kinematic solver to not be reliant on previous joint positions

        for (int attempt = 0; attempt < Mtries; attempt++)
        {
            // The last joint is the tip and is never rotated. A chain with fewer than two joints
            // is left unchanged.
            for (int i = joints.Length - 2; i >= 0; i--)
            {
                Vector3 currentVec = joints[joints.Length - 1].transform.position - joints[i].transform.position;
                Vector3 targetVec = targ.transform.position - joints[i].transform.position;
                Quaternion newRot = Quaternion.FromToRotation(currentVec, targetVec);
                // This world-space turn points the tip toward the target as seen from joint i, and
                // child joints move along with it.
                joints[i].transform.rotation = newRot * joints[i].transform.rotation;
            }
        }

    }
}
