/*
 * Reads input each frame and turns it into actions on Player: a grounded jump, tool use on the
 * left mouse button, and grabbing burnables while Jump is held. Movement force and turning toward
 * the cursor run in FixedUpdate, using the input sampled in Update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    public Player player;
    Vector3 inputs = Vector3.zero;

    bool isGrounded = true;
    public LayerMask Ground;

    Rigidbody body;
    Transform groundChecker;
    void Start()
    {
        player = GetComponent<Player>();
        body = GetComponent<Rigidbody>();
        groundChecker = transform.GetChild(0);
    }

    void Update()
    {
        // The first child is the ground probe; triggers are ignored so trigger volumes never count
        // as ground.
        isGrounded = Physics.CheckSphere(groundChecker.position, player.GroundDistance, Ground, QueryTriggerInteraction.Ignore);

        inputs = Vector3.zero;
        inputs.x = Input.GetAxis("Horizontal");
        inputs.z = Input.GetAxis("Vertical");


        if (Input.GetButtonDown("Jump") && isGrounded)
        {
            // A velocity change of sqrt(2gh) reaches height h; with JumpHeight 2 and gravity -9.81
            // that is about 6.26 units per second.
            body.AddForce(Vector3.up * Mathf.Sqrt(player.JumpHeight * -2f * Physics.gravity.y), ForceMode.VelocityChange);
        }

        player.SetWalkBlend();

        // All three tool methods read the same held button; Player ignores each call unless that
        // tool is held, so a held button retriggers every frame.
        Crowbar();
        Axe();
        Pickup();
        RocketLauncher();
    }

    void Crowbar()
    {
        if (Input.GetKey(KeyCode.Mouse0))
        {
            player.UseCrowbar();
        }
    }

        void Axe()
    {
        if(Input.GetKey(KeyCode.Mouse0))
        {
            player.UseAxe();
        }
    }

    void RocketLauncher()
    {
        if(Input.GetKey(KeyCode.Mouse0)) 
        {
            player.UseRocketLauncher();
        }
    }

    void Pickup()
    {
        // Jump also picks up, so pressing the button jumps and holding it grabs; releasing it always
        // drops.
        if (Input.GetButton("Jump"))
        {
            if (player.draggingBurnable != null)
            {
                return;
            }

            player.PickupBurnable();
        }
        else
        {
            player.DropBurnable();
        }
    }

    void RotateTowardsMouse()
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);

        var dir = Input.mousePosition - pos;

        // The cursor straight above the player on screen gives an angle of 90 and so a yaw of 0,
        // with the rotation about down turning screen angle into facing.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion newR = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(angle - 90, Vector3.down), 6 * Time.deltaTime);
        body.MoveRotation(newR);
    }

    void rotateTowardBurnable()
    {
        Vector3 dir = player.draggingBurnable.transform.position - transform.position;

        float speed = 20 * Time.deltaTime;

        Vector3 newDir = Vector3.RotateTowards(transform.forward, dir, speed, 0);

        transform.rotation = Quaternion.LookRotation(newDir);
    }

    void FixedUpdate()
    {
        // Scaling by fixedDeltaTime makes Speed a per-second amount; y stays 0, so input never
        // pushes vertically.
        body.AddForce(inputs * player.Speed * Time.fixedDeltaTime);

        RotateTowardsMouse();
    }
}
