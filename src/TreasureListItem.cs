using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 宝箱界面物品组件
/// </summary>
public class TreasureListItem : MonoBehaviour
{
    public Image treatureIcon;
    public Text treatureNumber;

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="sprite">图标</param>
    /// <param name="number">数量</param>
    public void Init(Sprite sprite, int number)
    {
        treatureIcon.sprite = sprite;
        // Shows the raw count with no sign or prefix, unlike the tip item.
        treatureNumber.text = $"{number}";
        this.gameObject.SetActive(true);
    }

}
