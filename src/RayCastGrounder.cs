using UnityEngine;

/// <summary>
/// Samples the ground point under this object every frame.
/// </summary>
public class RayCastGrounder : MonoBehaviour
{
    public Vector3 groundPos;

    void Update()
    {
        // Casts straight down with no length limit or layer mask, so the first collider below sets
        // groundPos; with none below it keeps the last one.
        if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, Mathf.Infinity))
        {
            groundPos = hit.point;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawCube(groundPos, new Vector3(.1f, .1f, .1f));
    }


    public static bool GetComponent(GameObject go, out RayCastGrounder rayCastGrounder)
    {
        rayCastGrounder = go.GetComponent<RayCastGrounder>();

        if(rayCastGrounder == null)
        {
            return false;
        }

        return true;
    }
}
