/*
 * Spawns treasure tip items into a content container and picks each item's icon from a sprite id;
 * each item formats its own number and removes itself. Closing the panel destroys any tips still
 * shown before the base close runs.
 */
using UnityEngine;

/// <summary>
/// 宝物顶部提示界面
/// </summary>
public class TreatureTipPanel : MS.UIBase
{

    public GameObject treatureTipItemPrefab;

    public RectTransform contentTransform;

    public Sprite chestIcon;
    public Sprite coin_Sprite;
    public Sprite diamond_Sprite;
    public Sprite silver_Sprite;
    public Sprite gold_Sprite;
    public Sprite ruby_Sprite;

    /// <summary>
    /// 创建一个提示
    /// </summary>
    /// <param name="spriteID"></param>
    /// <param name="number"></param>
    public void SpawnTip(int spriteID, int number)
    {
        GameObject item = Instantiate(treatureTipItemPrefab, contentTransform);
        TreatureTipItem cTem = item.GetComponent<TreatureTipItem>();

        Sprite sprite = null;

        // A number of -1 switches to a second id table where -2 gives the chest icon and -1 gives
        // the coin. Any other id leaves the sprite null, and the item shows "failed" because -1 is
        // not positive.
        if (number == -1)
        {
            switch (spriteID)
            {
                case -2:
                    sprite = chestIcon;
                    break;

                case -1:
                    sprite = coin_Sprite;
                    break;
            }
        }
        else
        {
            // Ids 0 to 4 map to coin, gold, silver, diamond and ruby; an unmatched id passes a
            // null sprite.
            switch(spriteID)
            {
                case 0:
                    sprite=coin_Sprite;
                    break;

                case 1:
                    sprite=gold_Sprite;
                    break;

                case 2:
                    sprite=silver_Sprite;
                    break;
                
                case 3:
                    sprite = diamond_Sprite;
                    break;

                case 4:
                    sprite = ruby_Sprite;
                    break;

                    
            }
        }

        cTem.Init(sprite, number);


    }

    public override void Open(params object[] args)
    {
        base.Open(args);
    }

    public override void Close()
    {
        for (int i = 0; i < contentTransform.childCount; i++)
        {
            Destroy(contentTransform.GetChild(i).gameObject);
        }

        base.Close();
    }
}
