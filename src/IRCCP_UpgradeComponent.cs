/// <summary>
/// Same Initialize signature as IRCCP_Component, but a separate, unrelated interface type.
/// </summary>
public interface IRCCP_UpgradeComponent
{
    void Initialize(RCCP_CarController connectedCarController);
}
