/*
 * Plain data holders for battles. BattleResultData holds one player's result for a match, RoomData
 * carries the room's names plus the current player's result, and GameData keeps one static
 * RoomData for the whole app. BattlePlayerData is a serializable per-player score line.
 */
using UnityEngine;
using System;

public class BattleResultData
{
    public string battleId;
    public string userId;
    public string sessionId;
    public GameBattleType gameBattleType;
    public string gameName;//大逃杀枪战飞机大战等
    public string battleLocation;
    public string isWin;//己方队伍胜利==true==失败==false
    public int ourSideKillSum;//已方击杀了几人
    public int enemyKillSum;//敌方击杀了几人
    public int rank;//排名
    public int killCount;//击杀次数
    public int deathCount;//死亡次数
    public int assistCount;//助攻次数
    public int level;//等级
}

public class GameData
{
    /// <summary>
    /// Static and created once, so every reader shares this RoomData until something assigns a new
    /// one.
    /// </summary>
    public static RoomData currRoomData = new RoomData();
    public static int maxBattlePlayersCount = 6;
}

public class RoomData
{
    public string gameName;
    public string battleLocation;
    public string countryName;
    public BattleResultData battleResultData = new BattleResultData();//当前玩家的数据
}
[Serializable]
public class BattlePlayerData
{
    public string playerId;
    public string playerName;
    public string skin;
    public int killCount;
    public int deathCount;
    public int assistCount;
}
