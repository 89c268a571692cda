using System;

/// <summary>
/// 服务器返回的玩家形象数据：是否女性角色（决定水面等效果用的角色类型）。
/// </summary>
[Serializable]
public class PlayerAvatarData
{
    public bool isFemale;
}
