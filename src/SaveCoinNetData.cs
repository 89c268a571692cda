/// <summary>
/// 保存金币接口的返回：data is "true" when the coin was saved.
/// </summary>
public class SaveCoinNetData
{
    public string status;
    public string message;
    public string data;
    public string timestamp;
}
