/*
 * Scrolls a child Text leftward while the pointer hovers, but only when the text is wider than
 * this rect. Once the text has fully left, it wraps back to the right side. On exit the text
 * returns to its start position. SetTextStartPos and OnPointerEnter cache both widths, and Update
 * reads them for its wrap test.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ÎÄ×ÖÂÖ²¥ÌáÊ¾¹¤¾ß
/// </summary>
public class TextCarousel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool isLeft= true;
    private bool isPlayCarouselAnim;
    public RectTransform selfRectTf;
    public RectTransform targetRectTf;
    private float selfWidth;
    private float targetWidth;
    
    // Start is called before the first frame update
    void Start()
    {
        selfRectTf = GetComponent<RectTransform>();
        targetRectTf = transform.GetChild(0).GetComponent<RectTransform>();
        // An empty label is not positioned here; callers that fill it later call SetTextStartPos
        // themselves.
        if (!string.IsNullOrEmpty(targetRectTf.GetComponent<Text>().text))
        {
            SetTextStartPos();
        }
    }
    
/// <summary>
/// ÉèÖÃÎÄ±¾³õÊ¼Î»ÖÃ
/// </summary>
public void SetTextStartPos()
{
    if (selfRectTf == null)
    {
        selfRectTf = GetComponent<RectTransform>();
    }
    if (targetRectTf == null)
    {
        targetRectTf = transform.GetChild(0).GetComponent<RectTransform>();
    }
    selfWidth = selfRectTf.rect.width;
    targetWidth = targetRectTf.GetComponent<Text>().preferredWidth;
    if (isLeft)
    {
        // Puts the text's left edge on this rect's left edge, assuming centred pivots. For
        // example, with a rect 100 wide and text 160 wide, x = 80 - 50 = 30.
        targetRectTf.transform.localPosition = new Vector3(0 + targetWidth / 2 - selfWidth / 2, 0, 0);
    }
    else
    {
        // When not left-aligned, text that fits stays centred. Overflowing text is left-aligned so
        // its start shows.
        if (selfWidth < targetWidth)
        {
            targetRectTf.transform.localPosition = new Vector3(0 + targetWidth / 2 - selfWidth / 2, 0, 0);
        }
        else
        {
            targetRectTf.transform.localPosition = Vector3.zero;
        }
    }
}

    /// <summary>
    /// ¼àÌýÊó±êÐüÍ£½Ó¿Ú
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        selfWidth = selfRectTf.rect.width;
        targetWidth = targetRectTf.GetComponent<Text>().preferredWidth;
        // Widths are refreshed here so Update wraps using the current layout.
        if (selfWidth < targetWidth)
        {
            isPlayCarouselAnim = true;
        }
    }
    /// <summary>
    /// ¼àÊéÊó±êÒÆ³öÐüÍ£½Ó¿Ú
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerExit(PointerEventData eventData)
    {
        isPlayCarouselAnim = false;
        SetTextStartPos();
    }
    /// <summary>
    /// ÎÄ×ÖÒÆ¶¯ÊôÐÔ
    /// </summary>
    public float moveRate = 10;
    private void Update()
    {
        if (isPlayCarouselAnim)
        {
            // Moves the text moveRate units per second, independent of frame rate.
            targetRectTf.transform.Translate(-1 * Time.deltaTime * moveRate, 0, 0);

            // Wraps once the text's right edge passes the rect's left edge. With widths 100 and
            // 160, the text jumps at -130 back to +130 and re-enters from the right.
            if (targetRectTf.transform.localPosition.x <= -(selfWidth/2 + targetWidth/2))
            {
                targetRectTf.transform.localPosition =  new Vector3(selfWidth / 2 + targetWidth / 2, 0, 0);

            }
        }
    }
}
