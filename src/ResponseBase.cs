/// <summary>
/// Pairs an error flag with a tip message. The two-argument constructor and SetResponse assign both
/// values, and ToString renders them as "[Error=True] [Tip=...]".
/// </summary>
public class ResponseBase
{
    public bool Error { get; set; }
    public string Tip { get; set; }

    public ResponseBase()
    {

    }

    public ResponseBase(bool error, string tip)
    {
        SetResponse(error, tip);
    }

    public void SetResponse(bool error, string tip)
    {
        Error = error;
        Tip = tip;
    }

    public override string ToString()
    {
        return string.Format("[Error={0}] [Tip={1}]", Error, Tip);
    }
}
