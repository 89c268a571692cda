/*
 * Exposes three events carrying InformationEventArgs, each with a public method that raises it
 * with this component as sender.
 */
using System;
using UnityEngine;
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Unity.MeshGeneration.Modifiers;
using Newtonsoft.Json;

public class CreateCustomObjects : MonoBehaviour
{
    public event EventHandler<InformationEventArgs> CustomBuildingLoad;

    public void OnCustomBuildingLoad(InformationEventArgs infoArgs)
    {
        // An event with no subscribers is null, so this check stops raising it from throwing
        // NullReferenceException; the other two raisers use the same guard.
        if (CustomBuildingLoad != null)
        {
            CustomBuildingLoad(this, infoArgs);
        }
    }

    public event EventHandler<InformationEventArgs> ShowUserLocationXYZ;

    public void OnShowUserLocationXYZ(InformationEventArgs infoArgs)
    {
        if (ShowUserLocationXYZ != null)
        {
            ShowUserLocationXYZ(this, infoArgs);
        }
    }
    
    public event EventHandler<InformationEventArgs> CustomBuildingLoadFinished;
    
    public void OnCustomBuildingLoadFinished(InformationEventArgs infoArgs)
    {
        if (CustomBuildingLoadFinished != null)
        {
            CustomBuildingLoadFinished(this, infoArgs);
        }
    }
}
