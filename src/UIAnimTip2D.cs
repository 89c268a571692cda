/*
 * Opens an animated tip. The first argument is the tip text, and an optional second one is parsed
 * as a float time that defaults to 6; the content is then passed as black text to the UITipItem on
 * itemPrefab.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// 游戏动画提示面板
/// </summary>
public class UIAnimTip2D : MS.UIBase
{
    [Header("子物体Item")]
    public GameObject itemPrefab;
    public string tip;
    public float time;

    public override void FocusIn()
    {
        base.FocusIn();
    }
    public override void Open(params object[] args)
    {
        base.Open(args);
        tip = args[0].ToString();
        if (args.Length > 1)
        {
            time = float.Parse(args[1].ToString());
        }
        else
        {
            time = 6;

        }
        SetContent(tip, time);
    }




    public void SetContent(string tip, float time)
    {
        UITipInfo data = new UITipInfo();
        data.tip = args[0].ToString();
        data.color = Color.black;
        data.time = time;
        itemPrefab.GetComponent<UITipItem>().Show(data);
    }

}
