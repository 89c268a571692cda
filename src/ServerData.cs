/*
 * JSON response shapes for the web API. Most wrap a status, message and timestamp around a data
 * payload. They cover player keys and coins, spaces in two forms (NewSpaceData nests its detail as
 * a TemplateData, while OriginalSpaceData keeps detail as a string), paged space lists, music,
 * nearby space ids and the lottery. Lists and nested objects are created on construction.
 * MusicModel is the one type here that builds itself from a Utility.JSONObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using MS;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Runtime.Serialization.Formatters.Binary;

#region 玩家相关

#region 钥匙数量相关
public class PlayerKeysData
{
    public int status;
    public string message;
    public string timestamp;
    public KeysData data = new KeysData();
}

public class KeysData
{
    public long id;
    public long userId;
    public int keysNumber;
}

public class AddPlayerKeysNumber
{
    public int status;
    public string message;
    /// <summary>
    /// A bool payload, unlike PlayerKeysData, whose payload is a KeysData object.
    /// </summary>
    public bool data;
    public string timestamp;
}
#endregion 钥匙数量相关

#region 金币数量相关
public class PlayerCoinsData
{
    public int status;
    public string message;
    /// <summary>
    /// The payload is a single int, while AddPlayerCoinsNumber carries a bool.
    /// </summary>
    public int data;
    public string timestamp;
}


public class AddPlayerCoinsNumber
{
    public int status;
    public string message;
    public bool data;
    public string timestamp;
}
#endregion 金币数量相关
#endregion 玩家相关

#region 位置相关数据

#region 当前位置的数据(用这个)
public class NewServerSpacesData
{
    /// <summary>
    /// Status is a string in the space responses but an int in the key and coin responses.
    /// </summary>
    public string status;
    public string message;
    public string timestamp;
    public List<NewSpaceData> data = new List<NewSpaceData>();
}

public class NewSpaceData
{
    /// <summary>
    /// Starts as an empty string, which is neither of the two listed codes.
    /// </summary>
    public string status = "";//0：supress 1：pass

    public int id;
    public string spaceId;
    public long userId;
    public int templateId;
    public string name;
    public string posX;
    public string posY;
    public string posZ;
    public string scale;
    public string rotaY;
    public string createTime;
    public string likes;
    public string views;
    public string thumbnail;
    public bool spaceDeploy;
    public bool spaceInit;
    public string radioUrl;
    public bool isSupportTicket;
    public bool isSupportTips;
    public bool isSupportDonation;
    public int gameType;
    public string spaceSeoUrl;
    public string country;
    public string address;
    /// <summary>
    /// Parsed as a nested object here; OriginalSpaceData keeps the same key as a raw string.
    /// </summary>
    public TemplateData detail = new TemplateData();
}
#endregion 当前位置的数据(用这个)

#region 最原始的数据
public class OriginalServerSpacesData
{
    public string status;
    public string message;
    public string timestamp;
    public List<OriginalSpaceData> data = new List<OriginalSpaceData>();
}

public class AllDeployedSpacesData
{
    public string status;
    public string message;
    public string timestamp;
    public PlayerSpaceData data = new PlayerSpaceData();
}

public class PlayerSpaceData
{
    /// <summary>
    /// Paging values arrive as strings.
    /// </summary>
    public string currentPage;
    public string total;
    public string pageSize;
    public List<SpaceEditorData> spaceEditor = new List<SpaceEditorData>();
}

public class SpaceEditorData
{
    public string spaceId;
    public string name;
    public string description;
    public string thumbnail;
}

public class OriginalSpaceData
{
    public string status = "";//0：supress 1：pass

    public int id;
    public string spaceId;
    public long userId;
    public int templateId;
    public string name;
    public string detail;
    public string posX;
    public string posY;
    public string posZ;
    public string scale;
    public string rotaY;
    public string createTime;
    public string likes;
    public string views;
    public string thumbnail;
    public bool spaceDeploy;
    public bool spaceInit;
    public string radioUrl;
    public bool isSupportTicket;
    public bool isSupportTips;
    public bool isSupportDonation;
    public string spaceSeoUrl;
    public string country;
    public string address;
}
#endregion 最原始的数据

#region 音频资源相关

public class MusicModel
{
    /// <summary>
    /// ToModel writes these backing fields directly; the properties only wrap them.
    /// </summary>
    private string musicId;
    private string musicName;
    private string musicLength;
    private string musicExtensions;
    private string url;

    public string MusicId { get => musicId; set => musicId = value; }
    public string MusicName { get => musicName; set => musicName = value; }
    public string MusicLength { get => musicLength; set => musicLength = value; }
    public string MusicExtensions { get => musicExtensions; set => musicExtensions = value; }
    public string Url { get => url; set => url = value; }

    /// <summary>
    /// Reads one entry of the server's music list, a music record as ServerCurrPlayingMusicData
    /// holds it (id, name, fileName, path, duration); the extension is the fileName's. A missing
    /// key leaves the value null.
    /// </summary>
    public static MusicModel ToModel(Utility.JSONObject json)
    {
        MusicModel model = new MusicModel();
        model.musicId = json["id"]?.ToString();
        model.musicName = json["name"]?.ToString();
        model.musicLength = json["duration"]?.ToString();
        string fileName = json["fileName"]?.ToString();
        // Takes the text after the last dot: "song.mp3" gives "mp3" and "a.b.ogg" gives "ogg".
        // With no dot, LastIndexOf returns -1, so "track" is returned whole.
        model.musicExtensions = fileName?.Substring(fileName.LastIndexOf('.') + 1);
        model.url = json["path"]?.ToString();
        return model;
    }

    public override string ToString()
    {
        // Leaves out the extension and url.
        return "MusicModel: " + musicId + "  " + musicName + "  " + musicLength;
    }
}

public class ServerCurrPlayingMusicInfo
{
    public string status;
    public string message;
    public string timestamp;
    public ServerCurrPlayingMusicData data = new ServerCurrPlayingMusicData();
}

public class ServerCurrPlayingMusicData
{
    public string id;
    public string userId;
    public string name;
    public string fileName;
    public string path;
    public string size;
    public string duration;
    public string playtime;//是否正在播放 "0"表示结束或暂停播放，"1"表示正在播放
    public string createTime;
}

#endregion 音频资源相关
#endregion 位置相关数据

#region 各种数据

public class AroundSpacesId
{
    public string status;
    public string message;
    public string timestamp;
    public List<string> data = new List<string>();
}



public class ServerLotteryData
{
    public string status;
    public string message;
    public string timestamp;
    /// <summary>
    /// MyNetworkServer reads data.username from this; an empty name means there is no winner.
    /// </summary>
    public LotteryPlayerInfo data = new LotteryPlayerInfo();
}

public class LotteryPlayerInfo
{
    public string userId;
    public string spaceId;
    public string createTime;
    public string status;//打开开关(1开启，2（仅在station中可以抽奖，其余地方不可以）)
    public string username;
}
#endregion 各种数据
