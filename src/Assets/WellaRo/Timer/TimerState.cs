/*
 * Timer phases; a default TimerState is NODE, value zero.
 */
namespace Assets.WellaRo.Timer
{
    public enum TimerState
    {
        NODE,
        READY,
        WORKING,
        DONE,
    }
}
