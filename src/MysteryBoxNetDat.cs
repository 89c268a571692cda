/*
 * Data classes for three chest-related server calls, each response wrapping its payload in the
 * same status, message, data and timestamp envelope. The spawn payload carries only a summary id,
 * opening yields one treasure result with its chest, and the list call returns treasures with a
 * coin count.
 */
using System.Collections.Generic;

/// <summary>
/// 生成宝箱接口
/// </summary>
public class SpawnChestData
{
    public string summaryId;
}
public class SpawnChestNetData
{
    public string status;
    public string message;
    /// <summary>
    /// Left null until filled, unlike the pre-created data objects in some other response classes.
    /// </summary>
    public SpawnChestData data;
    public string timestamp;
}

/// <summary>
/// 打开宝箱
/// </summary>
public class OpenChestData
{
    public int treasureId { get; set; }
    public string treasureName { get; set; }
    public int treasureNumber { get; set; }
    public int treasureChestId { get; set; }
    public string treasureChestName { get; set; }
    public string desc { get; set; }
    public int level { get; set; }
    public int type { get; set; }
}

public class OpenChestNetData
{
    public string status { get; set; }
    public string message { get; set; }
    public OpenChestData data { get; set; }
    public string timestamp { get; set; }
}


/// <summary>
/// 获取执行数据
/// </summary>
public class TreasureListData
{
    public List<TreasuresItem> treasures { get; set; }
    public int coinCount { get; set; }
}

public class TreasureListNetData
{
    public string status { get; set; }
    public string message { get; set; }
    public TreasureListData data { get; set; }
    public string timestamp { get; set; }
}
