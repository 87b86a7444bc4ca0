/*
 * A breakable object. Each Crowbar-layer trigger costs the player one tool durability and this
 * object one life, and nudges it away from the player. At zero life, or when a rocket hits it, it
 * becomes a loose Burnable on the Burnable layer and removes this component.
 */
using UnityEngine;

public class Smashable : MonoBehaviour
{
    Rigidbody rb;
    public int life = 4;
    public bool isMulti;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == LayerMask.NameToLayer("Crowbar"))
        {
            SmashWall();
        }
    }

    void SmashWall()
    {
        Player.Instance.itemDurability--;
        life--;
        // With the default 4 lives, the first three hits nudge it and the fourth converts it.
        if (life <= 0)
        {
            ChangeToBurnable();
            return;
        }
        AddForce();
    }

    public void ChangeToBurnable()
    {
        if(rb.GetComponent<Animator>() != null)
        {
            rb.GetComponent<Animator>().enabled = false;
        }
        RemoveJoints();
        rb.isKinematic = false;
        gameObject.AddComponent<Burnable>();
        gameObject.layer = LayerMask.NameToLayer("Burnable");
        // Destroy on a component is deferred to the end of the frame, so ChangePhysicsMaterial
        // below still runs.
        Destroy(this);
        ChangePhysicsMaterial();
    }

    void AddForce()
    {
        Vector3 dir = Player.Instance.transform.position - transform.position;
        dir = new Vector3(dir.x, 0, dir.z).normalized;
        dir = -dir;
        // The nudge moves the transform directly, not through physics: 0.05 of the away direction
        // on x and 0.02 on z.
        transform.position = new Vector3(transform.position.x + dir.x * 0.05f, transform.position.y, transform.position.z + dir.z * 0.02f);
    }

    void RemoveJoints()
    {
        if (gameObject.GetComponent<HingeJoint>())
        {
            Destroy(gameObject.GetComponent<HingeJoint>());
        }
    }

    void ChangePhysicsMaterial()
    {
        if(gameObject.GetComponent<BoxCollider>() == null) return;
        gameObject.GetComponent<BoxCollider>().material = null;
    }

    public static bool GetSmashable(GameObject go, out Smashable smashable)
    {
        smashable = null;
        if (go.gameObject.layer != LayerMask.NameToLayer("Smashable"))
        {
            return false;
        }

        smashable = go.GetComponent<Smashable>();
        if (smashable != null)
        {
            return true;
        }

        return false;
    }
}
