/*
 * A pop-up tip. Show copies the tip's text and color into both text layers and hands the WaitShow
 * coroutine to StopAndStartCor. WaitShow fades and scales the tip in, holds it for info.time
 * seconds, fades it out and then clears info.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using MS;

public class UITipItem : Entity
{
    public CanvasGroup canvas;
    public Image background;
    public Text textBottomTip;
    public Text textTopTip;

    private UIAnimTip2D uiTip;
    private UITipInfo info;

    public void Init(UIAnimTip2D uiTip)
    {
        this.uiTip = uiTip;
    }

    public void Show(UITipInfo info)
    {
        this.info = info;
        textBottomTip.text = info.tip;
        textTopTip.text = info.tip;
        textBottomTip.color = info.color;
        textTopTip.color = info.color;
        // 协程展示
        this.StopAndStartCor("WaitShow");
    }

    // 协程等待显示和隐藏
    private IEnumerator WaitShow()
    {
        // 初始化展示效果
        canvas.alpha = 0;
        // DOKill stops any scale tween left from an earlier showing before the scale is reset to
        // zero.
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.SetAsLastSibling();

        // 缩放展示效果
        canvas.DOFade(1, 0.5f);
        transform.DOScale(1.2f, 0.25f);
        yield return new WaitForSeconds(0.25f);
        transform.DOScale(1, 0.25f);
        yield return new WaitForSeconds(0.25f);
        // The tip stays up for 1 s plus info.time. The two-argument UITipInfo constructor leaves
        // time at 0, so such a tip lasts 1 s in all.
        yield return new WaitForSeconds(info.time); // 显示时间
        canvas.DOFade(0, 0.5f);
        yield return new WaitForSeconds(0.5f);

        // 完成操作，清空信息
        info = null;
    }
}

public class UITipInfo
{
    public string tip;
    public Color color;
    public float time;

    public UITipInfo()
    {

    }

    public UITipInfo(string tip, Color color)
    {
        this.tip = tip;
        this.color = color;
    }
}
