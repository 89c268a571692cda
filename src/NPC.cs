/*
 * Rotates an NPC with DOTween, either toward a user or back to the local rotation recorded in
 * Awake, each over animTime seconds.
 */
using DG.Tweening;
using Mirror;
using UnityEngine;


public class NPC : MonoBehaviour
{
    private float animTime = 1;
    private Tween tweenAnim;
    private Vector3 startRotate;
    private Vector3 startPos;

    private void Awake()
    {
        startRotate = transform.localEulerAngles;
        startPos = transform.localPosition;
    }

    void Update()
    {
        
    }


    /// <summary>
    /// Any running tween is killed first so two rotations never fight; user must be non-null when
    /// islookAtUser is true.
    /// </summary>
    public void PlayRotateAnim(bool islookAtUser,Transform user = null)
    {
        if (islookAtUser)
        {
            if (tweenAnim != null)
            {
                tweenAnim.Kill();
            }

            // The target takes this NPC's own height, so it turns only around the vertical axis.
            Vector3 lookTarget = new Vector3(user.position.x, transform.position.y, user.position.z);

            tweenAnim = transform.DOLookAt(lookTarget, animTime);
        }
        else
        {
            if (tweenAnim != null)
            {
                tweenAnim.Kill();
            }

            tweenAnim = transform.DOLocalRotate(startRotate, animTime);
        }
    }

}
