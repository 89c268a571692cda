/*
 * Pops up the ShortcutKeysWin panel while the pointer is over this UI element and hides it when
 * the pointer leaves, by tweening the panel's scale and its CanvasGroup alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class SelectVehicle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Transform ShortcutKeysWin;

    private CanvasGroup canvasGroup;
    private Tween tweenScale;
    private Tween tweenAlpha;

    void Awake()
    {
        canvasGroup = ShortcutKeysWin.GetComponent<CanvasGroup>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Both tweens are killed first, so a quick enter and exit reverse from the current scale
        // and alpha instead of competing.
        if (tweenScale != null)
        {
            tweenScale.Kill();
        }

        if (tweenAlpha != null)
        {
            tweenAlpha.Kill();
        }

        tweenScale = ShortcutKeysWin.DOScale(Vector3.one, 0.2f).SetEase(Ease.InOutCubic);
        tweenAlpha = canvasGroup.DOFade(1f, 0.5f).SetEase(Ease.InOutCubic);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (tweenScale != null)
        {
            tweenScale.Kill();
        }

        if (tweenAlpha != null)
        {
            tweenAlpha.Kill();
        }

        tweenScale = ShortcutKeysWin.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutCubic);
        tweenAlpha = canvasGroup.DOFade(0f, 0.5f).SetEase(Ease.OutCubic);

    }
}
