/*
 * Switches a car between a running wheel and a hover wheel using DOTween. Awake records the
 * starting local poses of both wheels and of this object. Each state handler hides the other
 * wheel, then tweens its own wheel's local position, or its rotation, to an inspector-set target
 * over animTime. The running tween handles are kept in tweenPosAnim and tweenRotateAnim.
 */
using DG.Tweening;
using UnityEngine;

public class CarWheel : MonoBehaviour
{
    public GameObject runWheelObj;
    public GameObject hoverWheelObj;
    public GameObject wheelControllerObj;

    /// <summary>
    /// Start poses are captured in Awake; the target poses come from the inspector.
    /// </summary>
    private Vector3 runWheelStartPos;
    public Vector3 runWheelTargetPos;
    private Vector3 runWheelStartEulerAngle;
    public Vector3 runWheelTargetEulerAngle;

    private Vector3 hoverWheelStartPos;
    public Vector3 hoverWheelTargetPos;
    private Vector3 hoverWheelStartEulerAngle;
    public Vector3 hoverWheelTargetEulerAngle;


    private Vector3 wheelStartPos;
        
    /// <summary>
    /// Each handler call overwrites these references with its newest tween.
    /// </summary>
    private Tween tweenPosAnim;
    private Tween tweenRotateAnim;
    
    
    /// <summary>
    /// Tween duration in seconds.
    /// </summary>
    private float animTime = 0.2f;
    
    private void Awake()
    {
        runWheelStartPos = runWheelObj.transform.localPosition;
        runWheelStartEulerAngle = runWheelObj.transform.localEulerAngles;
        
        hoverWheelStartPos = hoverWheelObj.transform.localPosition;
        hoverWheelStartEulerAngle = hoverWheelObj.transform.localEulerAngles;
        
        wheelStartPos = transform.localPosition;

    }

    private void OnDisable()
    {
    }

    public void PlayWheelAnim(bool isSwitchRunState)
    {
    }

    private void OnRunWheelState()
    {
        // The other wheel is hidden before the move starts, so only one wheel shows during the
        // tween.
        hoverWheelObj.SetActive(false);
        tweenPosAnim = runWheelObj.transform.DOLocalMove(runWheelTargetPos, animTime);

    }

    private void OnRunWheelStateRotate()
    {
        tweenRotateAnim = runWheelObj.transform.DOLocalRotate(runWheelTargetEulerAngle, animTime);
    }
    
    private void OnHoverWheelState()
    { 
        runWheelObj.SetActive(false);
        tweenPosAnim = hoverWheelObj.transform.DOLocalMove(hoverWheelTargetPos, animTime);
        
    }

    private void OnHoverWheelStateRotate()
    {
        tweenRotateAnim = hoverWheelObj.transform.DOLocalRotate(hoverWheelTargetEulerAngle, animTime);
    }
}
