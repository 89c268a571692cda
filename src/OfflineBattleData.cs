/// <summary>
/// 单机空战的关卡数据：下标 i 是第 i+1 关。Each level has its enemy count, and each enemy's hp
/// (the player has 100), damage per hit and extra speed (EnemyCtrl adds 10 to it).
/// The last level repeats once it is reached.
/// </summary>
public static class OfflineBattleData
{
    public static int[] enemysCount = { 2, 3, 4, 5, 6 };
    public static float[] enemyHp = { 50f, 75f, 100f, 125f, 150f };
    public static float[] enemyDamage = { 5f, 6f, 8f, 10f, 12f };
    public static float[] enemySpeed = { 0f, 5f, 10f, 15f, 20f };

    /// <summary>敌机的资源名（the game's airplane asset, as PlayerVehicleController's default).</summary>
    public static string[] airplanesName = { "J31" };
}
