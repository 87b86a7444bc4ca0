/*
 * Plays the sound on every collision, but on trigger contact only when it is not already playing.
 */
using UnityEngine;

public class CrowbarSound : MonoBehaviour
{
    public AudioSource soundeffect;

    void OnCollisionEnter(Collision collision)
    {
        soundeffect.Play();
    }
     void OnTriggerEnter(Collider other)
    {
        if(!soundeffect.isPlaying) {
            soundeffect.Play();
        }
    }
}
