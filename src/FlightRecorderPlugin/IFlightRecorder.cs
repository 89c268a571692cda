/*
 * Internal generic contract with one method that readies a T for playback flight.
 */
namespace FlightRecorderPlugin
{
    internal interface IFlightRecorder<T>
    {
        void PrepareDroneForPlaybackFlight(T obj);
    }
}
