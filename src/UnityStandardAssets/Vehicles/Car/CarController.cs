/*
 * Two internal enums: which wheels are driven and which unit speed uses.
 */
namespace UnityStandardAssets.Vehicles.Car
{
    internal enum CarDriveType
    {
        FrontWheelDrive,
        RearWheelDrive,
        FourWheelDrive
    }


    internal enum SpeedType
    {
        MPH,
        KPH
    }
}
