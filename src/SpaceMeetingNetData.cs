/// <summary>
/// 会议限制相关数据
/// </summary>
public class SpaceMeetingNetData
{
    /// <summary>
    /// 状态
    /// </summary>
    public string status { get; set; }
    public string message { get; set; }
    /// <summary>
    /// A single flag returned by the meeting restriction check.
    /// </summary>
    public bool data { get; set; }
    public string timestamp { get; set; }
}
