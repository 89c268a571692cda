/*
 * One row of the battle ranking list. Each row keeps kill, death and assist counts as numbers in
 * public fields and shows them as text. It also colours the player name by camp and marks the
 * first three ranks with a coloured label. SetBattleRankingItemInfo fills in everything.
 * UpdateItemInfo changes only the counts, and SetTopThreeInfo changes only the rank label, so
 * either can be refreshed without touching the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleRankingItem : MonoBehaviour
{
    /// <summary>
    /// 前三名格式文本
    /// </summary>
    public Text txtTopThree;
    /// <summary>
    /// 玩家头像
    /// </summary>
    public Image playerIcon;
    /// <summary>
    /// 玩家名字
    /// </summary>
    public Text txtPlayerName;

    /// <summary>
    /// 击杀数量
    /// </summary>
    public int killCount = 0;
    /// <summary>
    /// 死亡数量
    /// </summary>
    public int deathCount = 0;
    /// <summary>
    /// 助攻数量
    /// </summary>
    public int assistCount = 0;
    /// <summary>
    /// 击杀数量文本
    /// </summary>
    public Text txtKillCount;
    /// <summary>
    /// 死亡数量文本
    /// </summary>
    public Text txtDeathCount;
    /// <summary>
    /// 助攻数量文本
    /// </summary>
    public Text txtAssistCount;

    /// <summary>
    /// 设置条目信息
    /// </summary>
    public void SetBattleRankingItemInfo(string name, int killCount, int deathCount, int assistCount, CampType campType, int rank = 0)
    {
        txtPlayerName.text = name;
        // The counts are kept as integers next to their text, so other code can read them as
        // numbers rather than parse the labels.
        this.killCount = killCount;
        this.deathCount = deathCount;
        this.assistCount = assistCount;

        txtKillCount.text = killCount.ToString();
        txtDeathCount.text = deathCount.ToString();
        txtAssistCount.text = assistCount.ToString();

        // Only OurSide and Enemy change the name colour; any other CampType value leaves the
        // colour the row already had.
        switch (campType)
        {
            case CampType.OurSide:
                txtPlayerName.color = Color.cyan;
                break;
            case CampType.Enemy:
                txtPlayerName.color = Color.red;
                break;
        }

        //根据排名信息做处理
        if (rank == 1)
        {
            // rank defaults to 0, which falls to the else branch and clears the label. This
            // mapping is duplicated in SetTopThreeInfo, so a change must be made in both places.
            txtTopThree.text = "1st";
            txtTopThree.color = Color.yellow;
        }
        else if (rank == 2)
        {
            txtTopThree.text = "2nd";
            // Color takes components from 0 to 1, so 230 / 255f gives about 0.902 for each
            // channel.
            Color grayColor = new Color(230 / 255f, 230 / 255f, 230 / 255f);
            txtTopThree.color = grayColor;
        }
        else if (rank == 3)
        {
            txtTopThree.text = "3rd";
            // 255 / 255f gives 1 for red, 170 / 255f gives about 0.667 for green, and 0 gives 0
            // for blue.
            Color orangeColor = new Color(255 / 255f, 170 / 255f, 0 / 255f);
            txtTopThree.color = orangeColor;
        }
        else
        {
            // Any rank outside 1 to 3, including 0 or a negative number, empties the label and
            // resets its colour to white, so a reused row does not keep an old placing.
            txtTopThree.text = "";
            txtTopThree.color = Color.white;
        }

    }

    /// <summary>
    /// 设置前三名的信息
    /// </summary>
    public void SetTopThreeInfo(int rank)
    {
        //根据排名信息做处理
        if (rank == 1)
        {
            txtTopThree.text = "1st";
            txtTopThree.color = Color.yellow;
        }
        else if (rank == 2)
        {
            txtTopThree.text = "2nd";
            Color grayColor = new Color(230 / 255f, 230 / 255f, 230 / 255f);
            txtTopThree.color = grayColor;
        }
        else if (rank == 3)
        {
            txtTopThree.text = "3rd";
            Color orangeColor = new Color(255 / 255f, 170 / 255f, 0 / 255f);
            txtTopThree.color = orangeColor;
        }
        else
        {
            txtTopThree.text = "";
            txtTopThree.color = Color.white;
        }
    }

    /// <summary>
    /// 更新条目信息
    /// </summary>
    public void UpdateItemInfo(int killCount, int deathCount, int assistCount)
    {
        // Only the counts change; the name, the camp colour and the rank label stay as they were.
        this.killCount = killCount;
        this.deathCount = deathCount;
        this.assistCount = assistCount;
        txtKillCount.text = killCount.ToString();
        txtDeathCount.text = deathCount.ToString();
        txtAssistCount.text = assistCount.ToString();
    }
}
