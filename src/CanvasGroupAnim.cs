/*
 * Awake starts an endless DOTween fade of the CanvasGroup's alpha toward 0, and with the default
 * Yoyo loop it pulses back and forth.
 */
using DG.Tweening;
using UnityEngine;

public class CanvasGroupAnim : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public float animTime = 0.5f;
    public Ease ease;//指定它的运动方式。指定动画过渡形式，比如匀速移动还是缓慢移动。
    public LoopType loopType = LoopType.Yoyo;

    Tween tween;

    private void Awake()
    {
        tween = canvasGroup.DOFade(0, animTime).SetEase(ease).SetLoops(-1, loopType);
    }
}
