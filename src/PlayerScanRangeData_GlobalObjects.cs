/// <summary>
/// Server response envelope whose data payload is a single integer.
/// </summary>
public class PlayerScanRangeData_GlobalObjects
{
    public string status { get; set; }
    public string message { get; set; }
    public int data { get; set; }
    public string timestamp { get; set; }
}
