// Stand-in for Mirror's attributes (Mirror is not available here). Without Mirror's weaver they only
// mark members: a [Command] or [ClientRpc] method runs its own body where it is called (as in host
// mode), and a [SyncVar] field is a plain field.
using System;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public bool requiresAuthority = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class TargetRpcAttribute : Attribute
    {
    }
}
