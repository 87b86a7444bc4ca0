using UnityEngine;

public class RotateTowards : MonoBehaviour
{
    public bool rotateTowardsMouse;
    public Unit unit;
    public float rotationSpeed;
    void Update()
    {
        if(rotateTowardsMouse)
        {
            RotateTowardsMouse();
        }
        else
        {
            RotateTowardsClosestBurnable();
        }

    }

    /// <summary>
    /// Cursor right of the player gives 0 degrees and cursor above gives 90; the turn is about
    /// Vector3.down.
    /// </summary>
    void RotateTowardsMouse()
    {
        // get the players position
        Vector3 playerPosition = Camera.main.WorldToScreenPoint(transform.position);
        // get the cursor position
        Vector3 mousePosition = Input.mousePosition;
        // find the difference between the two and create a vector out of it
        Vector3 diff = mousePosition - playerPosition;
        // convert the vector to an angle on the Z axis
        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        // rotate the player's transform with the angle
        // we round the z and x axis to 0 so the player only rotates on the y axis
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.down);
    }

    void RotateTowardsClosestBurnable()
    {
        if (!unit.GetClosestBurnable(out Burnable closestBurnable))
        {
            return;
        }

        // Includes the vertical offset, so the object also tilts up or down toward the target.
        Vector3 direction = closestBurnable.transform.position - transform.position;

        // RotateTowards takes radians, so rotationSpeed is radians per second.
        float singleStep = rotationSpeed * Time.deltaTime;

        // A magnitude delta of 0 keeps the length of forward.
        Vector3 newDir = Vector3.RotateTowards(transform.forward, direction, singleStep, 0.0f);

        // Calculate a rotation a step closer to the target and applies rotation to this object
        transform.rotation = Quaternion.LookRotation(newDir);
    }
}
