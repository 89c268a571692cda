/// <summary>
/// 宝物列表中的一项（TreasureListData.treasures）。Property names must match the JSON keys.
/// </summary>
public class TreasuresItem
{
    public string treasureName { get; set; }
    public int treasureNumber { get; set; }
    /// <summary>0 coin, 1 gold, 2 silver, 3 diamond, 4 ruby.</summary>
    public int treasureType { get; set; }
}
