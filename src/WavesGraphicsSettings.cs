/// <summary>
/// 水面画质设置：记下当前玩家的角色类型（"man" 或 "woman"），水面效果按它选用角色。
/// </summary>
public static class WavesGraphicsSettings
{
    public static string playerCharacter = "man";

    public static void Qi_SetPlayerCharacter(string character)
    {
        playerCharacter = character;
    }
}
