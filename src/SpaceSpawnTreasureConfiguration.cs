/*
 * Serializable inspector settings for treasure spawning, several given in tenths; the class only
 * holds values and checks no ranges.
 */
using System;
using UnityEngine;

[Serializable]
public class SpaceSpawnTreasureConfiguration
{
    [Header("宝物是否重复生成")]
    public bool repeateSpawn = true;
    [Header("重复生成间隙时间")]
    public int repeateSpawnTime = 2;
    [Header("Space有十分之几的几率会生成宝物")]
    public int treasureSpawnRatio = 5;
    [Header("占位时间")]
    public int zeroTreasureTime = 16;
    [Header("实际生成宝物数量占所有生成点的最低比例  最低为1")]
    public int treasureSpawnRatio_Min = 1;
    /// <summary>
    /// The defaults span one to four tenths of the spawn points.
    /// </summary>
    [Header("实际生成宝物数量占所有生成点的最高比例  最高为10")]
    public int treasureSpawnRatio_Max = 4;
    [Header("突变为宝箱概率为十分之几")]
    public int chestRatio = 1;
}
