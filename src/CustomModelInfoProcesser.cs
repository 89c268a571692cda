/*
 * Defines the data shapes for uploaded images from the server: CustomImage holds one record's
 * metadata as text plus its downloaded bytes, and CustomImagesCollection wraps a list of them with
 * the response status, message and timestamp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class CustomImage
{
    public string id;           
    public string userId;       
    public string imageName;    
    public string lng;          
    public string lat;          
    public object worldCoordinates; 
    public object westNorth;    
    public object eastNorth;    
    public object westSouth;    
    public object eastSouth;    
    public string position;     
    public string rotation;     
    public string scale;        
    public string outdoor;      
    public string createTime;   

    public byte[] ImageBytes { get; set; }

    /// <summary>
    /// Expression-bodied, so the address is rebuilt on every read from id and the GameStart user
    /// and session values current at that moment.
    /// </summary>
    public string ImageUrl => $"https://www.geoportal.example/api/v1/upload/image?id={id}&userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}";
    /// <summary>
    /// Joins the two strings as "lat,lng" for Mapbox's parser, so the order matters; e.g. lat
    /// "37.5" and lng "-122.4" give "37.5,-122.4".
    /// </summary>
    public Mapbox.Utils.Vector2d LatLng => Mapbox.Unity.Utilities.Conversions.StringToLatLon(lat + "," + lng);
}

public class CustomImagesCollection
{
    public string status;
    public string message;
    public string timestamp;
    /// <summary>
    /// Starts empty so it can be iterated before any response fills it.
    /// </summary>
    public List<CustomImage> data = new List<CustomImage>();
}
