/*
 * Holds a unit's movement settings and its dragged and nearest Burnable, and answers which
 * Burnable is the nearest or can be picked up. GetPickableBurnable builds on GetClosestBurnable.
 */
using UnityEngine;

public class Unit : MonoBehaviour
{
    public float Speed = 5f;
    public float JumpHeight = 2f;
    public float GroundDistance = 0.2f;
    public float pickUpRange;

    public Burnable draggingBurnable;
    protected Rigidbody rb;
    protected Animator animator;
    protected Burnable closestBurnable;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Return false if null
    /// </summary>
    public bool GetClosestBurnable(out Burnable closest)
    {
        // The out value is set even when it is null, so callers receive null along with false.
        closest = closestBurnable;

        if (closestBurnable == null)
        {
            return false;
        }

        return true;
    }

    public bool GetPickableBurnable(out Burnable burnable)
    {
        burnable = null;

        if (!GetClosestBurnable(out burnable))
        {
            return false;
        }

        // A Burnable without a Collider cannot be picked up, because the range check needs a
        // surface to measure from.
        Collider coll = burnable.GetComponent<Collider>();

        if (coll == null)
        {
            return false;
        }

        // The distance is measured to the nearest point on the collider, not to the Burnable's
        // centre, and must be strictly below pickUpRange.
        if (Vector3.Distance(coll.ClosestPoint(transform.position), transform.position) < pickUpRange)
        {
            return true;
        }

        return false;
    }

    public static bool GetUnit(GameObject go, out Unit unit)
    {
        unit = null;

        // The object must be on the layer named "Unit" before the component is even looked up.
        if (go.gameObject.layer != LayerMask.NameToLayer("Unit"))
        {

            return false;
        }

        unit = go.GetComponent<Unit>();

        if (unit != null)
        {
            return true;
        }

        return false;
    }
}
