/// <summary>
/// Login response: status, message and timestamp, plus a UserInfo payload whose session, skin, key,
/// coordinate and rotation fields are all stored as strings.
/// </summary>
public class UserLoginCollection
{
    public string status;
    public string message;
    public string timestamp;
    public UserInfo data = new UserInfo();
    
}

[System.Serializable]
public class UserInfo
{
    public string username;
    public string id;
    public string sessionId;
    public string skin;
  
    public string skinType;
    public string googleMapKey;
    public string photonMeetingKey;
    public string longitude;
    public string latitude;
    public string height;
    public string rotat_y;
    public string mirror;

}
