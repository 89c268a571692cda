/// <summary>
/// 玩家状态。The short names are the current state (MirrorPlayer.currPlayerState: "Run", "Fly",
/// "Car" ...); the Player*/Drive* names are the state a player object is initialised in.
/// </summary>
public enum PlayerState
{
    Run,
    Fly,
    Car,
    Helicopter,
    Warjet,
    Dragon,
    ClonePlayer,
    PlayerRun,
    PlayerFly,
    DriveCar,
    DriveHelicopter,
    DriveWarjet,
    DriveDragon,
}

/// <summary>
/// 战机名称（PlayerVehicleController.currAirplaneName, default "J31"）。
/// </summary>
public enum AirplaneName
{
    J31,
}
