/*
 * Defines the record shapes for placed 3D models, meeting sessions and model types. CustomModle
 * carries one model's metadata as strings plus its glTF bytes and a download address, and
 * CustomModlesCollection wraps a list of them. Each Return class mirrors one response envelope of
 * status, message, userId, data and timestamp, differing in what data holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class CustomModle
{
    public string id;
    public string name;
    public string userId;
    public string modelFileName;
    public string lng;
    public string lat;
    public string altitude;
    public string rotationY;
    public string rotation;
    public string scale;
    public byte[] GltfBytes;
    public string area;
    /// <summary>
    /// Rebuilt on every read from id and the current GameStart user and session values.
    /// </summary>
    public string GltfUrl => $"https://www.geoportal.example/api/v1/upload3d/publish/download?id={id}&userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}";
    /// <summary>
    /// Mapbox parses the text as "lat,lng", so lat must come first in the join.
    /// </summary>
    public Mapbox.Utils.Vector2d LatLng => Mapbox.Unity.Utilities.Conversions.StringToLatLon(lat + "," + lng);
    /// <summary>
    /// A property, so JsonUtility, which reads fields only, leaves it unset.
    /// </summary>
    public Unity.Mathematics.double3 LatLngHeight { get; set; }
}

[Serializable]
public class CustomZoomMeeting
{
    public int id;
    public string sessionName;
    public string meetingId;
    public string sessionKey;
    public string userIdentity;
    public string createTime;
    public bool isValid;
    public int hours;
    public int userId;
}

[Serializable]
public class GetCustomMeetingInfoReturn
{
    /// <summary>
    /// A number here, while the collection classes keep status as a string.
    /// </summary>
    public int status;
    public string message;
    public string userId;
    public CustomZoomMeeting data;
    public long timestamp;
}

[Serializable]
public class CustomModelTypes
{
    public int id;
    public string name;
    public string desc;
    public string type;
}


[Serializable]
public class GetCustomModelTypesReturn
{
    public int status;
    public string message;
    public string userId;
    public List<CustomModelTypes> data;
    public long timestamp;
}

[Serializable]
public class SaveMeetingSessionReturn
{
    public int status;
    public string message;
    public string userId;
    public string data;
    public long timestamp;
}


public class CustomModlesCollection
{
    public string status;
    public string message;
    public string timestamp;
    /// <summary>
    /// Starts empty so callers can iterate it before any response arrives.
    /// </summary>
    public List<CustomModle> data = new List<CustomModle>();
}
