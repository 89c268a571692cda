/*
 * Plays the assigned clip after a set delay on a short-lived effect object.
 */
using UnityEngine;

public class ExplosionCtrl : MonoBehaviour
{
    private AudioSource audioSource;
    public AudioClip audioClip;
    public float delayExplodeTime;

    private void Awake()
    {
        // The object is removed five seconds after waking, whether or not the clip has played.
        Destroy(gameObject, 5);
        audioSource = GetComponent<AudioSource>();
        Invoke("DelayPlayExplodeAudio", delayExplodeTime);
    }

    private void DelayPlayExplodeAudio()
    {
        audioSource.clip = audioClip;
        audioSource.Play();
    }
}
