/*
 * Rotates a door between three local poses with DOTween, each move taking one second: an enter
 * pose, an exit pose, and the rest pose captured in Awake. Each call kills the running tween
 * first, so a new request takes over mid-swing.
 */
using UnityEngine;
using DG.Tweening;

public class DoorCtrl : MonoBehaviour
{
    private Vector3 originalEuler;
    public Vector3 EnterEuler;
    public Vector3 ExitEuler;
    private Tween tweenAnim;
    void Awake()
    {
        originalEuler = transform.localEulerAngles;
    }

    public void PlayEnterAnim()
    {
        if (tweenAnim != null)
        {
            tweenAnim.Kill();
        }
        tweenAnim = transform.DOLocalRotate(EnterEuler, 1);
    }
    public void PlayExitAnim()
    {
        if (tweenAnim != null)
        {
            tweenAnim.Kill();
        }
        tweenAnim = transform.DOLocalRotate(ExitEuler, 1);
    }

    public void PlayCloseDoorAnim()
    {
        if (tweenAnim != null)
        {
            tweenAnim.Kill();
        }
        tweenAnim = transform.DOLocalRotate(originalEuler, 1);
    }

}
