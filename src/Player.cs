/*
 * Drives the player character on top of Unit. Each frame it tracks the nearest burnable, aims the
 * IK arm targets at it or at a dragged piece, and holds a dragged piece with a CharacterJoint.
 * Touching a tagged pickup equips a crowbar, axe or rocket launcher, showing only that model.
 * Smashable spends durability, and at zero the melee tools are hidden. A coroutine plays random
 * comments, and PlayerController calls the Use, Pickup and SetWalkBlend methods from input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DitzelGames.FastIK;
using UnityEngine.Audio;

public class Player : Unit
{
    /// <summary>
    /// Set in OnEnable, so other scripts reach whichever Player was enabled last.
    /// </summary>
    public static Player Instance;
    public bool hasGottenInfo = true;

    public List<Animator> randomComments = new();

    public Transform leftArmTarget;
    public Transform rightArmTarget;

    public iksolveranim leftArmFastIKFabric;
    public iksolveranim rightArmFastIKFabric;

    public bool hasCrowbar;
    public bool hasAxe;
    public bool hasRocketLauncher;

    public GameObject crowbar;
    public GameObject axe;
    public GameObject rocketLauncher;
    public GameObject projectile;

    public int itemDurability;
    public float pickUpAngle = 70;

    public AudioSource pickupaudio;
    public Animator pickupComment;

    public bool commentRunning;
    public float commentsDelay = 30;
    public float commentsDelayRandomRange = 30;
    public Animator currentComment;

    Vector2 animationVelocity;

    void Start()
    {
        StartCoroutine(CommentsLoop());
    }

    IEnumerator CommentsLoop()
    {
        while (true)
        {
            // The wait falls between commentsDelay and commentsDelay plus the range, 30 to 60
            // seconds with the defaults.
            yield return new WaitForSeconds(Random.Range(commentsDelay, commentsDelay + commentsDelayRandomRange));

            // Swaps a random item to the front and takes it; the list must not be empty.
            int pick = Random.Range(0, randomComments.Count);
            (randomComments[0], randomComments[pick]) = (randomComments[pick], randomComments[0]);
            Comment(randomComments[0]);
            // The flag is set after the trigger, so this comment plays and then blocks other
            // triggers for three seconds.
            commentRunning = true;

            yield return new WaitForSeconds(3);
            commentRunning = false;
        }
    }

    public void Comment(Animator comment)
    {
        if(comment == null)
        {
            return;
        }
        // currentComment is recorded even when the trigger is held back.
        currentComment = comment;
        if (commentRunning)
        {
            return;
        }
        comment.SetTrigger("run");
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != "Crowbar" && other.gameObject.tag != "Axe" && other.gameObject.tag != "RocketLauncher")
        {
            return;
        }

        // Clearing the flag first lets the pickup comment play even over a running random comment.
        commentRunning = false;
        Comment(pickupComment);

        if(other.gameObject.tag == "Crowbar")
        {
            PickupCrowbar(other);
        }

        if (other.gameObject.tag == "RocketLauncher")
        {
            PickupRocketLauncher(other);
        }

        if (other.gameObject.tag == "Axe")
        {
            PickupAxe(other);
        }
    }

    void OnEnable()
    {
        Instance = this;
    }

    void Update()
    {
        // Searches a 3-unit sphere each frame; HandleHands and PickupBurnable rely on
        // closestBurnable being current.
        if (!BurnableHandler.Instance.GetClosestBurnable(transform, 3, out closestBurnable))
        {
            closestBurnable = null;
        }

        // Durability at or below zero hides and disarms both melee tools, while the rocket
        // launcher keeps its state.
        if (itemDurability <= 0)
        {
            crowbar.SetActive(false);
            axe.SetActive(false);
            hasCrowbar = false;
            hasAxe = false;
        }

        HandleHands();
    }

    void PickupCrowbar(Collider other)
    {
        pickupaudio.Play();

        // Integer Random.Range excludes the upper bound, so durability is 100 to 199.
        itemDurability = Random.Range(100, 200);

        crowbar.SetActive(true);
        rocketLauncher.SetActive(false);
        axe.SetActive(false);

        hasCrowbar = true;
        hasRocketLauncher = false;

        Destroy(other.gameObject);
    }

    void PickupAxe(Collider other)
    {
        pickupaudio.Play();

        itemDurability = Random.Range(100, 200);

        axe.SetActive(true);
        crowbar.SetActive(false);
        rocketLauncher.SetActive(false);

        hasCrowbar = true;
        hasRocketLauncher = false;

        Destroy(other.gameObject);
    }

    public void PickupRocketLauncher(Collider other)
    {
        pickupaudio.Play();

        crowbar.SetActive(false);
        rocketLauncher.SetActive(true);
        axe.SetActive(false);

        hasCrowbar = false;
        hasRocketLauncher = true;

        Destroy(other.gameObject);
    }

    public void UseCrowbar()
    {
        if (!hasCrowbar)
            return;

        animator.SetTrigger("UseCrowbar");
    }

    public void UseAxe()
    {
        if (!hasAxe)
            return;

        animator.SetTrigger("UseCrowbar");
    }

    public void UseRocketLauncher()
    {
        if (!hasRocketLauncher)
            return;

        animator.SetTrigger("UseRocketLauncher");
        StartCoroutine(rocketFireDelay());
        // The flag is cleared at once so holding the button fires only one rocket; the launcher is
        // hidden a second later, unless another has been picked up by then.
        hasRocketLauncher = false;



        StartCoroutine(rocketLauncherRemove());
    }

    IEnumerator rocketLauncherRemove()
    {
        yield return new WaitForSeconds(1f);
        if (!hasRocketLauncher)
            rocketLauncher.SetActive(false); 
    }


    IEnumerator rocketFireDelay()
    {
        yield return new WaitForSeconds(0.3f);
        // The rocket spawns 0.3 seconds after the animation trigger, one unit ahead of the right
        // arm's IK object, and gets a single forward force of 1000.
        var obj = Instantiate(projectile, rightArmFastIKFabric.transform.position + transform.forward, Quaternion.identity);
        obj.GetComponent<Rigidbody>().AddForce(transform.forward * 1000);

    }

    public void HandleHands()
    {
        // With any tool held, the right arm's IK is turned off, and the branches below only enable
        // it or move its target when no tool is held.
        if (hasCrowbar || hasRocketLauncher || hasAxe)
        {
            rightArmFastIKFabric.enabled = false;
        }

        // While dragging, the targets follow the dragged piece and the IK enabled states are left
        // as they were.
        if (draggingBurnable != null)
        {
            leftArmTarget.transform.position = draggingBurnable.transform.position;
            if (!hasCrowbar && !hasRocketLauncher && !hasAxe)
            {
                rightArmTarget.transform.position = draggingBurnable.transform.position;
            }
            return;
        }

        if (closestBurnable != null)
        {
            // A burnable more than pickUpAngle degrees (70 by default) off the facing direction is
            // out of reach, so the arms drop IK.
            if (GetAngle(closestBurnable.transform) > pickUpAngle)
            {
                leftArmFastIKFabric.enabled = false;
                if (!hasCrowbar && !hasRocketLauncher && !hasAxe)
                {
                    rightArmFastIKFabric.enabled = false;
                }
                return;
            }

            leftArmFastIKFabric.enabled = true;
            leftArmTarget.transform.position = closestBurnable.transform.position;

            if (!hasCrowbar && !hasRocketLauncher && !hasAxe)
            {
                rightArmFastIKFabric.enabled = true;
                rightArmTarget.transform.position = closestBurnable.transform.position;
            }
            return;
        }

        leftArmFastIKFabric.enabled = false;
        rightArmFastIKFabric.enabled = false;
    }

    float GetAngle(Transform target)
    {
        // Vector3.Angle gives 0 to 180 degrees without left or right; a height difference also
        // adds to it because the vector keeps Y.
        return Vector3.Angle(target.position - transform.position, transform.forward);
    }

    public void PickupBurnable()
    {
        if (!GetPickableBurnable(out Burnable burnable))
        {
            return;
        }

        // Uses the same facing test as HandleHands on closestBurnable.
        if (GetAngle(closestBurnable.transform) > pickUpAngle)
        {
            return;
        }

        draggingBurnable = burnable;
        CreateJoint(burnable.GetRigidbody());
    }

    public void DropBurnable()
    {
        draggingBurnable = null;
        RemoveJoint();
    }

    public void CreateJoint(Rigidbody rigidbody)
    {
        // GetComponent returns the first CharacterJoint found, so this relies on only one being
        // present; PlayerController calls this only while nothing is dragged.
        gameObject.AddComponent<CharacterJoint>();
        gameObject.GetComponent<CharacterJoint>().connectedBody = rigidbody;
        // Disabling collision keeps the player and the dragged piece from hitting each other.
        gameObject.GetComponent<CharacterJoint>().enableCollision = false;
    }

    public void RemoveJoint()
    {
        Destroy(gameObject.GetComponent<CharacterJoint>());
    }

    public void SetWalkBlend()
    {
        if (rb.velocity.magnitude < 0.1f)
        {
            animator.SetFloat("MoveDirection", 0);
            animator.SetFloat("MoveStrafe", 0);
            return;
        }

        // Velocity is projected on the facing and left axes, each in -1..1: moving straight back
        // gives (-1, 0) and moving left gives (0, 1), then smoothed at 10 times deltaTime.
        float forward = Vector3.Dot(rb.velocity.normalized, transform.forward);
        float strafe = Vector3.Dot(rb.velocity.normalized, -transform.right);

        animationVelocity = Vector2.Lerp(animationVelocity, new Vector2(forward, strafe), Time.deltaTime * 10);
        animator.SetFloat("MoveDirection", animationVelocity.x);
        animator.SetFloat("MoveStrafe", animationVelocity.y);
    }
}
