// Stand-in for Mirror's Mirror.RemoteCalls (Mirror is not available here): the table of the
// weaver-style command and RPC invokers, keyed by a stable hash of the method's full name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror.RemoteCalls
{
    public delegate void RemoteCallDelegate(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection);

    public enum RemoteCallType { Command, ClientRpc }

    public static class RemoteProcedureCalls
    {
        class Invoker
        {
            public Type componentType;
            public RemoteCallType callType;
            public RemoteCallDelegate function;
            public bool cmdRequiresAuthority;
            public string name;
        }

        static readonly Dictionary<ushort, Invoker> remoteCallDelegates = new Dictionary<ushort, Invoker>();

        public static ushort GetHash(string functionFullName) => (ushort)NetworkMessages.StableHash(functionFullName);

        static ushort Register(Type componentType, string functionFullName, RemoteCallType callType, RemoteCallDelegate func, bool cmdRequiresAuthority)
        {
            ushort hash = GetHash(functionFullName);
            if (remoteCallDelegates.TryGetValue(hash, out Invoker old) && old.name != functionFullName)
                Debug.LogError($"Function {old.name} and {functionFullName} have the same hash. Please rename one of them.");
            else
                remoteCallDelegates[hash] = new Invoker { componentType = componentType, callType = callType, function = func, cmdRequiresAuthority = cmdRequiresAuthority, name = functionFullName };
            return hash;
        }

        public static ushort RegisterCommand(Type componentType, string functionFullName, RemoteCallDelegate func, bool requiresAuthority) =>
            Register(componentType, functionFullName, RemoteCallType.Command, func, requiresAuthority);

        // Runs the invoker registered under the hash, if it is of that kind and for the component's type.
        internal static bool Invoke(ushort functionHash, RemoteCallType remoteCallType, NetworkReader reader, NetworkBehaviour component)
        {
            if (!remoteCallDelegates.TryGetValue(functionHash, out Invoker invoker) || invoker.callType != remoteCallType || !invoker.componentType.IsInstanceOfType(component)) return false;
            // The sender connection always reaches the invoker as null in this stub, while Mirror
            // hands it the connection that sent the command.
            invoker.function(component, reader, null);
            return true;
        }

        public static ushort RegisterRpc(Type componentType, string functionFullName, RemoteCallDelegate func) =>
            Register(componentType, functionFullName, RemoteCallType.ClientRpc, func, false);
    }
}
