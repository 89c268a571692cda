using System;
using UnityEngine;
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Unity.MeshGeneration.Modifiers;
using Newtonsoft.Json;

/// <summary>
/// Raises map events; each On* method is a no-op while no handler is subscribed, and handlers run
/// synchronously on the caller's thread.
/// </summary>
public class CreateCustomObjets : MonoBehaviour
{
    public event EventHandler<InfomationEventArgs> CustomBuildingLoad;

    /// <summary>
    /// Passes this component as sender so subscribers can tell which map raised the event.
    /// </summary>
    public void OnCustomBuildingLoad(InfomationEventArgs infoArgs)
    {
        if (CustomBuildingLoad != null)
        {
            CustomBuildingLoad(this, infoArgs);
        }
    }

    public event EventHandler<InfomationEventArgs> ShowUserLocationXYZ;

    public void OnShowUserLocationXYZ(InfomationEventArgs infoArgs)
    {
        if (ShowUserLocationXYZ != null)
        {
            ShowUserLocationXYZ(this, infoArgs);
        }
    }
    
    public event EventHandler<InfomationEventArgs> CustomBuildingLoadFinished;
    
    /// <summary>
    /// Called once a custom building has finished loading, after any CustomBuildingLoad events for
    /// it.
    /// </summary>
    public void OnCustomBuildingLoadFinished(InfomationEventArgs infoArgs)
    {
        if (CustomBuildingLoadFinished != null)
        {
            CustomBuildingLoadFinished(this, infoArgs);
        }
    }
}
