/*
 * Contracts for smoothing added angles into one value, and for a location feed that raises update
 * events.
 */
using System;

namespace Mapbox.Unity.Location
{
    public interface IAngleSmoothing
    {
        void Add(double angle);

        double Calculate();
    }

    public interface ILocationProvider
    {
        event Action<Location> OnLocationUpdated;

        Location CurrentLocation { get; }
    }
}
