/*
 * Plain message types: a base id, extended with a command and its value.
 */
using UnityEngine;

#region Base

public class BaseMessage
{
    public string id;
}

#region command
public class CommandMessage : BaseMessage
{
    public PlayerCMD cmd;
    public string val;
}
#endregion

#endregion
