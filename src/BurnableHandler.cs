/*
 * Holds a scene-wide singleton that finds the burnable nearest a point. GetClosestBurnable gathers
 * colliders on burnableLayer within a sphere, GetClosestTransform picks the one whose surface is
 * closest, and Burnable.GetBurnable confirms that object is fuel.
 */
using System.Collections.Generic;
using UnityEngine;

public class BurnableHandler : MonoBehaviour
{
    public static BurnableHandler Instance;
    public LayerMask burnableLayer;

    List<Burnable> burnableList = new();

    void Awake()
    {
        Instance = this;
    }

    public void AddBurnable(Burnable burnable)
    {
        burnableList.Add(burnable);
    }

    public bool GetClosestBurnable(Transform origin, float radius, out Burnable burnable)
    {
        burnable = null;
        var hit = Physics.OverlapSphere(origin.position, radius, burnableLayer);
        if (!GetClosestTransform(origin, hit, out Transform transform))
        {
            return false;
        }

        // The mask and the Burnable layer are checked separately, so a collider that passes the
        // mask but sits on another layer, or lacks the component, still returns false.
        if (!Burnable.GetBurnable(transform.gameObject, out burnable))
        {
            return false;
        }

        return true;
    }

    public static bool GetClosestTransform(Transform origin, Collider[] colliders, out Transform transformMin)
    {
        transformMin = null;
        float distance = Mathf.Infinity;
        Vector3 end = origin.position;
        foreach (var t in colliders)
        {
            // Distance is measured to the collider's nearest surface point, not its pivot, so a
            // large log whose edge is 1 unit away beats a small one whose centre is 2 away.
            float currentDistance = Vector3.Distance(t.ClosestPoint(end), end);

            if (currentDistance < distance)
            {
                transformMin = t.transform;
                distance = currentDistance;
            }
        }

        // An empty array leaves transformMin null and returns false.
        if (transformMin == null)
        {
            return false;
        }

        return true;
    }
}
