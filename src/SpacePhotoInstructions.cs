/*
 * Shows an instruction strip that fades in under the pointer and, when its text is wider than the
 * background, scrolls the text leftwards in an endless loop. Pointer enter measures both widths,
 * starts the scroll and fades in. Pointer exit fades out, then stops the scroll and puts the text
 * back at its start position. Update does the movement each frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SpacePhotoInstructions : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private bool isPlayCarouselAnim;
    
    public RectTransform instructBGRectTf;
    private CanvasGroup canvasGroup;

    public RectTransform instructTxtRectTf;
    private float selfWidth;
    private float targetWidth;

    private Tween tweenAlpha;
    public float moveRate = 10;
    private float animTime = 0.3f;

    public bool isLeft = true;
    
    private void Start()
    {
        canvasGroup = instructBGRectTf.GetComponent<CanvasGroup>();
        var txt = instructTxtRectTf.GetComponent<Text>().text;
        if (!string.IsNullOrEmpty(txt)) SetTextStartPos();
    }

    /// <summary>
    /// Example in left mode with a 300-wide background and 500-wide text: x = 250 - 150 + 200 =
    /// 300. In right mode a wider text is shifted by half the width difference, 100 here, and a
    /// narrower one stays at zero.
    /// </summary>
    public void SetTextStartPos()
    {
        if (instructBGRectTf == null)
            instructBGRectTf = GetComponent<RectTransform>();
        if (instructTxtRectTf == null)
            instructTxtRectTf = transform.GetChild(0).GetComponent<RectTransform>();
        selfWidth = instructBGRectTf.rect.width;
        targetWidth = instructTxtRectTf.GetComponent<Text>().preferredWidth;
        if (isLeft)
        {
            instructTxtRectTf.transform.localPosition = new Vector3(targetWidth / 2 - selfWidth / 2 + 200, 0, 0);
        }
        else
        {
            if (selfWidth < targetWidth)
            {
                instructTxtRectTf.transform.localPosition = new Vector3(targetWidth / 2 - selfWidth / 2, 0, 0);
            }
            else
            {
                instructTxtRectTf.transform.localPosition = Vector3.zero;
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        selfWidth = instructBGRectTf.rect.width;
        // Widths are measured again here because the text may have changed since Start.
        targetWidth = instructTxtRectTf.GetComponent<Text>().preferredWidth;
        //目标文本宽度大于当前区域宽度
        if (selfWidth < targetWidth)
        {
            isPlayCarouselAnim = true;
        }

        if (tweenAlpha != null) tweenAlpha.Kill();
        tweenAlpha = canvasGroup.DOFade(1, animTime);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // The stop and reset wait for the fade to finish, so the text keeps scrolling while it
        // fades out.
        tweenAlpha = canvasGroup.DOFade(0, animTime).OnComplete(() =>
        {
            isPlayCarouselAnim = false;
            SetTextStartPos();
        });
    }

    private void Update()
    {
        if (isPlayCarouselAnim)
        {
            // Moves along the text's own x axis by moveRate units per second, independent of frame
            // rate.
            instructTxtRectTf.transform.Translate(-Time.deltaTime * moveRate, 0, 0);
        
            // Wrap point: with widths 300 and 500 the text jumps from x = -400 to x = 400 and
            // scrolls in again from the other side.
            if (instructTxtRectTf.transform.localPosition.x <= -(selfWidth / 2 + targetWidth / 2))
            {
                instructTxtRectTf.transform.localPosition = new Vector3(selfWidth / 2 + targetWidth / 2, 0, 0);
            }
        }
    }
}
