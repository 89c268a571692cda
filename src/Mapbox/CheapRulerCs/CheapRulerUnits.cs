/*
 * Distance units; Kilometers is zero, so it is the default unit.
 */
namespace Mapbox.CheapRulerCs
{
    public enum CheapRulerUnits
    {
        Kilometers,
        Miles,
        NauticalMiles,
        Meters,
        Yards,
        Feet,
        Inches,
    }
}
