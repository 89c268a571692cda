/*
 * Holds process-wide static stores for custom buildings, models and images, each starting empty,
 * and a default coordinate string in "lat,lng" form.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Mapbox.Utils;
using Mapbox.Unity;

public class ServerResProcesser
{
    private static string _customLatLng = string.Empty;
    public static string CustomLatLng
    {
        get
        {
            // Filled on the first read and cached; no other code in the class writes the field.
            if (_customLatLng == string.Empty)
            {
                _customLatLng = "37.7889033288688,-122.400780469179";
            }
            return _customLatLng;
        }
        
    }

    public static List<CustomSingleBuilding> CustomSingleBuildings = new List<CustomSingleBuilding>();
    public static CustomModlesCollection CustomModles = new CustomModlesCollection();
    public static CustomImagesCollection CustomImages = new CustomImagesCollection();


    public void GetServerResources(string serverUrl)
    {
        
    }
}
