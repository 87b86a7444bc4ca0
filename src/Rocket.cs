/*
 * A projectile that explodes on its first collision. Rigidbodies on smashableLayer within the
 * radius are pushed away horizontally, and Smashable ones are first turned into burnables. It then
 * spawns the explosion effect and destroys itself.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{
    public float radius;
    public LayerMask smashableLayer;
    public float force;
    public ParticleSystem explosion;
    bool exploded;

    void OnCollisionEnter(Collision collision)
    {
        Explode();
    }

    void Explode()
    {
        // The flag stops a second collision, reported before Destroy takes effect, from exploding
        // again.
        if (exploded)
        {
            return;
        }

        exploded = true;

        foreach (var item in Physics.OverlapSphere(transform.position, radius, smashableLayer))
        {
            if (!Smashable.GetSmashable(item.gameObject, out Smashable obj))
            {
                if (item.GetComponent<Rigidbody>() != null)
                {
                    AddForce(item.transform);
                }
                continue;
            }

            obj.ChangeToBurnable();
            AddForce(item.transform);
        }

        Instantiate(explosion, transform.position + transform.forward, Quaternion.identity);
        Destroy(gameObject);
    }

    void AddForce(Transform target)
    {
        // Clearing isKinematic lets the force move bodies that were held in place.
        target.GetComponent<Rigidbody>().isKinematic = false;

        Vector3 dir = target.position - transform.position;
        dir = new Vector3(dir.x, 0, dir.z).normalized;

        target.GetComponent<Rigidbody>().AddForce(dir * force);
    }
}
