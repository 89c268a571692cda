/*
 * Colours this object's material and sets the shared flag LocalData.isTouchOtherSpace according to
 * overlaps with objects tagged Space, SpaceObject or NetPlayer. The colour turns red on contact,
 * green on exit and light blue on Awake. Each change kills the previous tween, so only one colour
 * tween runs at a time. An exit clears the flag, and OnTriggerStay sets it again on the next
 * physics step while such an overlap remains.
 */
using DG.Tweening;
using MS;
using UnityEngine;

public class CreateRangeCtrl : MonoBehaviour
{
    private Tween tween;

    void Awake()
    {
        LocalData.isTouchOtherSpace = false;
        if (tween != null)
        {
            tween.Kill();
        }

        // The 0.01 s duration makes the start colour appear almost at once.
        tween = GetComponent<MeshRenderer>().material.DOColor(new Color32(114, 228, 255, 100), 0.01f);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Space" || other.tag == "SpaceObject" || other.tag == "NetPlayer")
        {
            if (tween != null)
            {
                tween.Kill();
            }

            tween = GetComponent<MeshRenderer>().material.DOColor(new Color32(255, 0, 0, 100), 0.3f);
            LocalData.isTouchOtherSpace = true;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Space" || other.tag == "SpaceObject" || other.tag == "NetPlayer")
        {
            // A red channel at or below 0.99 means the colour is not yet full red, for example
            // green after an exit, so the red tween restarts.
            if (GetComponent<MeshRenderer>().material.color.r <= 0.99f)
            {
                if (tween != null)
                {
                    tween.Kill();
                }

                tween = GetComponent<MeshRenderer>().material.DOColor(new Color32(255, 0, 0, 100), 0.3f);
            }

            LocalData.isTouchOtherSpace = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Space" || other.tag == "SpaceObject" || other.tag == "NetPlayer")
        {
            if (tween != null)
            {
                tween.Kill();
            }

            tween = GetComponent<MeshRenderer>().material.DOColor(new Color32(0, 255, 0, 100), 0.3f);
            LocalData.isTouchOtherSpace = false;
        }
    }
}
