using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List row showing one player's colour, name and lives count.
/// </summary>
public class BattlePlayerItem : MonoBehaviour
{
    /// <summary>
    /// 图标
    /// </summary>
    public Image imgIcon;
    /// <summary>
    /// 玩家生命计数
    /// </summary>
    public Text txtPlayerLivesCount;
    /// <summary>
    /// 玩家名字
    /// </summary>
    public Text txtPlayerName;
    /// <summary>
    /// 当前图标颜色
    /// </summary>
    public Color battleColor;

    /// <summary>
    /// 设置玩家对战排行信息
    /// </summary>
    public void SetBattlePlayerItemInfo(Color color, string playerName, string livesCount = "")
    {
        imgIcon.color = color;
        txtPlayerName.color = color;
        txtPlayerLivesCount.text = livesCount;

        txtPlayerName.text = playerName;

        // Stored so RestoreIconBattleColor can undo a temporary SetIconColor.
        battleColor = color;
    }

    /// <summary>
    /// 设置图标的颜色数据
    /// </summary>
    public void SetIconColor(Color color)
    {
        // Changes only the icon; battleColor and the name colour stay as they were.
        imgIcon.color = color;
    }

    /// <summary>
    /// 还原图标的颜色
    /// </summary>
    public void RestoreIconBattleColor()
    {
        imgIcon.color = battleColor;
    }

    /// <summary>
    /// 更新玩家生命计数
    /// </summary>
    /// <param name="livesCount"></param>
    public void UpdateLivesCount(string livesCount)
    {
        txtPlayerLivesCount.text = livesCount;
    }
}
