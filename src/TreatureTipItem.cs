/*
 * Shows one treasure tip. It sets the icon, writes "+n" when the number is positive and "failed"
 * for zero or less, activates itself, moves to the first sibling slot and destroys itself after
 * five seconds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 宝物提示元素
/// </summary>
public class TreatureTipItem : MonoBehaviour
{
    public Image treatureIcon;
    public Text treatureNumber;

    /// <summary>
    /// 逻辑初始
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="number"></param>
    public void Init(Sprite sprite, int number)
    {
        treatureIcon.sprite = sprite;
        if (number > 0)
        {
            treatureNumber.text = $"+{number}";
        }
        else
        {
            treatureNumber.text = $"failed";
        }
        this.gameObject.SetActive(true);

        //添加到最顶层
        this.transform.SetSiblingIndex(0);
        //自毁
        Destroy(this.gameObject, 5);

    }
}
