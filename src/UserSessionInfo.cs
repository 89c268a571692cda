/*
 * Login response shape. LoginData holds the account id and name, session id, skin, service keys,
 * the position and rotation saved when the player left a space, a server-choice string and an
 * admin flag. The nested data object is created on construction.
 */
using UnityEngine;
using UnityEngine.Networking;
using MS;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class LoginInfo
{
    public int status;//200表示服务器正常
    public string message;
    public long timestamp;
    public LoginData data = new LoginData();
}

public class LoginData
{
    public string username;
    public int id;

    public string sessionId;//登陆以后服务器返回的（可能，具体看后端）

    public string skin;//皮肤的id
    public int skinType;//皮肤的类型

    public string googleMapKey;
    public string photonMeetingKey;

    public string chatgptKey;

    public double longitude;//当然玩家离开space时的三维坐标
    public double latitude;
    public double height;
    public double rotat_y;

    public string mirror;//是否是测试服 "" ：跳转正式服

    public bool admin;//当前玩家是否可以删除星际上的广告宝箱
}
