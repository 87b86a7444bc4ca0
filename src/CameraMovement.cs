/*
 * Trails the player at the offset measured at Start, closing 3 times deltaTime of the remaining
 * gap each LateUpdate, after the player has moved.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public Player player;
    Vector3 offset;
    

    void Start()
    {
        offset = transform.position - player.transform.position;
    }

    void LateUpdate()
    {
        transform.position = Vector3.Lerp(transform.position, player.transform.position + offset, 3 * Time.deltaTime);
    }    
}
