/// <summary>
/// Contract for parts bound to an RCCP_CarController through one Initialize call.
/// </summary>
public interface IRCCP_Component
{
    void Initialize(RCCP_CarController connectedCarController);
}
