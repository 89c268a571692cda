/*
 * Static state shared across scripts; PlayerController writes move and isRunning here and reads
 * isTaking.
 */
using UnityEngine;

public class OpenAIStatic:MonoBehaviour
{
    public static bool isTaking = false;    //if mic is reading
    public static bool isWebgl = false;
    public static bool isRunning = false;
    public static Animator anim;
    public static AudioClip recording;
    public static Vector3 move;
    public static AudioSource audioSource;
}
