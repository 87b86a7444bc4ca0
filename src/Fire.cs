/*
 * Runs the campfire: fuel drains one unit per second while score rises by the same amount, and the
 * game ends once fuel drops below zero. A Burnable-layer object entering the trigger adds its
 * fuel, loses its physics and is queued. Each frame queued pieces are drawn in and shrunk, and
 * once small enough they add their fuel again and are destroyed. Fuel also drives the animator,
 * the intensity component, the UI text and the comments.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Fire : MonoBehaviour
{
    public ParticleSystem fire;
    public float startFuel = 60f;
    public float currentFuel;
    public Animator animator;
    public float score;
    public fireintensity fireintensity;
    public Animator warningComment;
    public Animator satisfiedComment;
    public bool wasWarned = false;

    List<Burnable> burnableToMove = new();
    ParticleSystem.MainModule fireMainModule;

public AudioSource NpcScream;
    public AudioSource FireSound;



    void OnTriggerEnter(Collider other){
        if(other.gameObject.tag == "Npc"){
            NpcScream.Play();
        }

        if(other.gameObject.tag == "Wood"){
            UI.Instance.pickupHelpText.gameObject.SetActive(false);
        }

        if(other.gameObject.layer == LayerMask.NameToLayer("Burnable")){
            FireSound.Play();
            ConsumeBurnable(other);
        }
        
    }


    void Start()
    {
        currentFuel = startFuel;
        fireMainModule = fire.main;
        animator = GetComponent<Animator>();
    }

    public void Warn()
    {
        // Works as a latch. Below 30 fuel the warning fires once and sets wasWarned, and only
        // after fuel climbs back above 60 does the satisfied comment fire and rearm it; between 30
        // and 60 nothing changes.
        if (wasWarned)
        {
            if (currentFuel > 60f)
            {
                satisfiedComment.SetTrigger("run");
                wasWarned = false;
            }
            return;
        }
        if (currentFuel > 30f) return;

        warningComment.SetTrigger("run");
        wasWarned = true;
    }

    public void Update()
    {
        MoveBurnableIntoFire();

        currentFuel -= Time.deltaTime;
        score += Time.deltaTime;

        // Fuel is scaled with 100 as full, so 60 fuel gives 0.6 and anything over 100 gives 1.
        animator.SetFloat("Fuel", Mathf.Clamp(currentFuel / 100, 0, 1));

        Warn();

        // With timeScale at 0, deltaTime is 0, so fuel stays below zero and this branch runs every
        // frame, replaying the game-over trigger and polling R.
        if(currentFuel < 0)
        {
            UI.Instance.gameOver.GetComponent<Animator>().SetTrigger("run");

            UI.Instance.score.text = ((int)score).ToString();

            Time.timeScale = 0;

            if( Input.GetKeyDown(KeyCode.R))
            {
                GameHandler.Instance.RestartLevel();
            }
        }
        fireintensity.UpdateIntensity(currentFuel);
        UI.Instance.UpdateFuelText(currentFuel);
    }

    void ConsumeBurnable(Collider BurnableCollider)
    {
        if(Burnable.GetBurnable(BurnableCollider.gameObject, out Burnable burnable))
        {
            currentFuel += burnable.fuel;

            // Removing the Rigidbody and mesh colliders and resetting the layer leaves the piece
            // under this script's Lerp alone and keeps the trigger from consuming it again.
            Destroy(burnable.GetComponent<Rigidbody>());
            foreach (var meshCollider in burnable.GetComponents<MeshCollider>())
            {
                Destroy(meshCollider);
            }
            burnable.gameObject.layer = LayerMask.NameToLayer("Default");

            burnableToMove.Add(burnable);
        }
    }

    void MoveBurnableIntoFire()
    {
        Burnable toDestroy = null;
        foreach (var burnable in burnableToMove)
        {
            burnable.transform.position = Vector3.Lerp(burnable.transform.position, transform.position, Time.deltaTime * 2);

            // Scale eases toward 0.2 at a quarter of the move rate; because Lerp only approaches
            // 0.2, the 0.3 threshold on z is what ends the trip.
            burnable.transform.localScale = Vector3.Lerp(burnable.transform.localScale, new Vector3(0.2f, 0.2f, 0.2f), Time.deltaTime * 0.5f);
            if (toDestroy == null && burnable.transform.localScale.z < 0.3f)
            {
                toDestroy = burnable;
                AddFuel(burnable.fuel);
            }
        }
        // At most one piece is removed per frame, and only it adds its fuel, since a list cannot be
        // changed while it is being looped over; other finished pieces leave on later frames.
        if (toDestroy != null)
        {
            burnableToMove.Remove(toDestroy);
            Destroy(toDestroy.gameObject);
        }
    }

    void AddFuel(float fuel)
    {
        currentFuel += fuel;
    }
}
