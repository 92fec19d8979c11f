/*
 * Lists the two units a speed can be shown in: MPH or KPH.
 */
namespace Assets.Scripts.Car
{
    internal enum SpeedType
    {
        MPH,
        KPH,
    }
}
