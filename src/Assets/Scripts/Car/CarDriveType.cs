/*
 * Lists which wheels are driven: front, rear or all four.
 */
namespace Assets.Scripts.Car
{
    internal enum CarDriveType
    {
        FrontWheelDrive,
        RearWheelDrive,
        FourWheelDrive
    }
}
