/*
 * Steps two IK leg targets in turn while the Rigidbody moves, and snaps both to their idle targets
 * when it is nearly still. Each Update, SetNewTargets first picks a new goal, then LerpLegs eases
 * the active leg toward it. legDone gates the two steps, so no new step or idle snap happens until
 * the current step finishes.
 */
using UnityEngine;

public class IKLegsController : MonoBehaviour
{
    Rigidbody rb;
    public Transform leftLegTarget;
    public Transform leftLegIdleTarget;
    public Transform rightLegTarget;
    public Transform rightLegIdleTarget;
    public Transform currentLegTarget;
    public float moveLegsLimit = 1;
    bool legDone = true;
    Vector3 currentLegLerpTargetPos;
    float currentLerp = 1;
    public float idleVelocityLimit = 0.1f;

    public float legStretchMultiplier = 2.3f;

    void Start()
    {
        currentLegTarget = rightLegTarget;
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        SetNewTargets();
        LerpLegs();
    }

    void SetNewTargets()
    {
        if (rb.velocity.magnitude > idleVelocityLimit)
        {
            MoveLegs();
            return;
        }

        PlantLegs();
    }

    void LerpLegs()
    {
        if (legDone)
            return;

        // The factor grows by 2 per second, so a step lasts about half a second; on the frame it
        // reaches 1 the leg lands exactly on its goal.
        currentLerp += Time.deltaTime * 2;

        currentLegTarget.position = Vector3.Lerp(currentLegTarget.position, currentLegLerpTargetPos, currentLerp);

        if (currentLerp < 1)
            return;

        legDone = true;
    }

    bool PlantLegs()
    {
        if (!legDone)
            return false;

        leftLegTarget.position = leftLegIdleTarget.position;
        rightLegTarget.position = rightLegIdleTarget.position;

        legDone = true;

        return true;
    }

    bool MoveLegs()
    {
        if (!legDone)
        {
            return false;
        }

        if (rb.velocity.magnitude < idleVelocityLimit)
        {
            return false;
        }

        // The active leg flips on every call, even when no step follows, so the two legs are
        // tested on alternate frames.
        SwitchLeg();

        Vector3 rbPos = GetVector3WithoutY(rb.transform.position);
        Vector3 currentLegPos = GetVector3WithoutY(currentLegTarget.position);

        if (Vector3.Distance(rbPos, currentLegPos) < moveLegsLimit)
        {
            return true;
        }

        currentLerp = 0;
        // The goal lies ahead by the horizontal velocity divided by legStretchMultiplier, at
        // height 1. At 4.6 units per second along x with the default 2.3, it is 2 units ahead of
        // the body.
        currentLegLerpTargetPos = rbPos + GetVector3WithoutY(rb.velocity / legStretchMultiplier) + Vector3.up;

        legDone = false;

        return true;
    }

    void SwitchLeg()
    {
        // A null target falls to the left leg, like the right one does.
        if (currentLegTarget == rightLegTarget || currentLegTarget == null)
        {
            currentLegTarget = leftLegTarget;
            
            return;
        }

        currentLegTarget = rightLegTarget;
    }

    Vector3 GetVector3WithoutY(Vector3 v)
    {
        return new(v.x, 0, v.z);
    }

    void OnDrawGizmos()
    {
        // Uses rb, which is set in Start, so in edit mode before play there is nothing to draw.
        if (rb == null)
            return;

        Vector3 rbPos = GetVector3WithoutY(rb.transform.position);
        Vector3 currentLegPos = GetVector3WithoutY(currentLegTarget.position);
        Vector3 dir = (currentLegPos - rbPos).normalized;
        Gizmos.DrawLine(currentLegPos, rbPos - dir * 2);
    }
}
