/*
 * Marks an object as fuel that can be pushed and fed to the fire. It registers with
 * BurnableHandler on Start and is shoved away from the player when a Crowbar-layer trigger touches
 * it. Its static check confirms that a GameObject is both on the Burnable layer and carries this
 * component.
 */
using UnityEngine;

public class Burnable : MonoBehaviour
{
    public float fuel = 5;
    Rigidbody rigidbody;

    void Start()
    {
        BurnableHandler.Instance.AddBurnable(this);
        rigidbody = GetComponent<Rigidbody>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Crowbar"))
        {
            AddForce();
        }
    }

    void AddForce()
    {
        // A Rigidbody is found or added on demand, so a hit that comes before Start, or on an
        // object without one, still gets pushed.
        if (rigidbody == null)
        {
            rigidbody = GetComponent<Rigidbody>();
        }
        if (rigidbody == null)
        {
            rigidbody = gameObject.AddComponent<Rigidbody>();
        }

        // The push is horizontal and points away from the player. With the player at (0,0,0) and
        // this object at (3,2,4), dir becomes (-3,0,-4), then normalized and negated to
        // (0.6,0,0.8), and the force is 300 times that.
        Vector3 dir = Player.Instance.transform.position - transform.position;
        dir = new Vector3(dir.x, 0, dir.z);

        rigidbody.AddForce(-dir.normalized * 300);
    }

    public Rigidbody GetRigidbody()
    {
        return rigidbody;
    }

    public static bool GetBurnable(GameObject go, out Burnable burnable)
    {
        burnable = null;
        if (go.gameObject.layer != LayerMask.NameToLayer("Burnable"))
        {
            return false;
        }

        burnable = go.GetComponent<Burnable>();
        if (burnable != null)
        {
            return true;
        }

        return false;
    }
}
