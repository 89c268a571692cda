using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 常量与进程内共享的缓存：产品、音乐、电台、收货地址。
/// The queues are untyped: the radio code puts both raw bytes and decoded clips in them and casts
/// on Dequeue.
/// </summary>
public static class Constant
{
    /// <summary>电子书等接口的服务器地址（与 ObjectItem 的 ebook/delete 同一服务器）</summary>
    public static string processUrl = "https://www.server.example/api/v1";

    /// <summary>打开捐赠界面（true）还是打赏界面（false）</summary>
    public static bool isDonationBtn = false;

    /// <summary>空间内的产品，key 为 materialId</summary>
    public static Dictionary<string, SpaceProduct> productDict = new Dictionary<string, SpaceProduct>();

    /// <summary>收货地址，key 为地址 uuid</summary>
    public static Dictionary<string, AddressModel> addressClipDict = new Dictionary<string, AddressModel>();

    // 音乐：key 为 musicId
    public static Dictionary<string, MusicModel> musicDict = new Dictionary<string, MusicModel>();
    public static Dictionary<string, AudioClip> musicAudioClipDict = new Dictionary<string, AudioClip>();
    public static Dictionary<string, byte[]> musicMemoryStreamDict = new Dictionary<string, byte[]>();

    // 播放队列
    public static Queue musicSourceQ = new Queue();
    public static Queue musicByteSourceQ = new Queue();
    public static Queue musicRadioSourceQ = new Queue();
    public static Queue radioByteSourceQ = new Queue();
}

/// <summary>
/// 资源服务器地址
/// </summary>
public static class Constant_Res
{
    /// <summary>音乐接口（ToolMgr 的音乐列表、删除）</summary>
    public const string POP_INFO_URL = "https://www.spacehub.example/api/v1/game/music";
}
