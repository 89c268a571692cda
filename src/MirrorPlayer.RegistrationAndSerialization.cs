using Mirror;
using Mirror.RemoteCalls;
using UnityEngine;

public partial class MirrorPlayer : NetworkBehaviour {
#if false // the 21 [SyncVar] fields are built once, in MirrorPlayer.cs and MirrorPlayer.SyncVarsAndInvokers.cs (with the hooks that exist)
	/// <summary>
	/// The hook runs on clients when this value changes, including when a new client first receives
	/// the initial state.
	/// </summary>
	[SyncVar(hook = nameof(SetPlayerNameAndSkinCodeTxt))] public string playerNameAndSkinCode;
    [SyncVar] public string playerAnimState;
    /// <summary>
    /// Without a hook, clients have to read this value themselves to notice that it changed.
    /// </summary>
    [SyncVar] public Vector3 playerSitPos;

    /// <summary>
    /// SetMaterial runs when the skin string changes. Sending the same string again does not count
    /// as a change.
    /// </summary>
    [SyncVar(hook = nameof(SetMaterial))] public string avatarSkin;  
	[SyncVar] public string serverUserId;
    [SyncVar] public string serverSessionId; // session id

    [SyncVar] public bool isEnterSpace;
    [SyncVar] public bool isCanDoubleClick;
	[SyncVar] public bool isRotateAroundPlayer;
	[SyncVar] public bool isOtherInterac;
	[SyncVar] public bool isCanCtrlUser; // wether can control user
	[SyncVar] public string currPlayerState;
	[SyncVar] public bool isLoading;
	[SyncVar] public bool isStartDetectPlayerPos; // start detect player pos
	[SyncVar] public bool isCanSwitchPlayerState; // can switch player state
	[SyncVar] public bool isEndDragSpace;
	[SyncVar] public bool isPlayDanceAnim; // play dance anim
	[SyncVar] public bool isSitDown;
	
    /// <summary>
    /// This field is separate from currPlayerState. Only this one has a hook, SetPlayerState, when
    /// it arrives on a client.
    /// </summary>
    [SyncVar(hook = nameof(SetPlayerState))] public string playerCurrState; // server player state

    #region spawn other user Online space all objs
    /// <summary>
    /// SetCurrSpaceId runs when a client receives a new space id. When a value first arrives on a
    /// joining client, spaceId is read before currSpacePos.
    /// </summary>
    [SyncVar(hook = nameof(SetCurrSpaceId))] public string spaceId;
    /// <summary>
    /// SetCurrPosition runs after spaceId within the same update, because it is read later.
    /// </summary>
    [SyncVar(hook = nameof(SetCurrPosition))] public Vector3 currSpacePos;
    #endregion
#endif

    /// <summary>
    /// Each remote call is registered by its full signature text. If a method is renamed or its
    /// parameters change, the matching string must change too, or calls sent under the old text
    /// will not find a handler. Registration happens once, in the static constructor, before any
    /// instance is used.
    /// </summary>
    static MirrorPlayer()
    {
        // The last argument is true for commands that only the client with authority over this
        // object may send.
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetUserId(System.String)", InvokeUserCode_CmdSetUserId__String, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetSessionId(System.String)", InvokeUserCode_CmdSetSessionId__String, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetEnterSpaceBool(System.Boolean)", InvokeUserCode_CmdSetEnterSpaceBool__Boolean, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetCanDoubleClickBool(System.Boolean)", InvokeUserCode_CmdSetCanDoubleClickBool__Boolean, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetRotateAroundPlayerBool(System.Boolean)", InvokeUserCode_CmdSetRotateAroundPlayerBool__Boolean, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetOtherInteracBool(System.Boolean)", InvokeUserCode_CmdSetOtherInteracBool__Boolean, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetCanCtrlUserBool(System.Boolean)", InvokeUserCode_CmdSetCanCtrlUserBool__Boolean, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetCurrPlayerState(System.String)", InvokeUserCode_CmdSetCurrPlayerState__String, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetLoadingBool(System.Boolean)", InvokeUserCode_CmdSetLoadingBool__Boolean, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetStartDetectPlayerPosBool(System.Boolean)", InvokeUserCode_CmdSetStartDetectPlayerPosBool__Boolean, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetCanSwitchPlayerStateBool(System.Boolean)", InvokeUserCode_CmdSetCanSwitchPlayerStateBool__Boolean, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetEndDragSpaceBool(System.Boolean)", InvokeUserCode_CmdSetEndDragSpaceBool__Boolean, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetPlayDanceAnimBool(System.Boolean)", InvokeUserCode_CmdSetPlayDanceAnimBool__Boolean, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetSitDownBool(System.Boolean)", InvokeUserCode_CmdSetSitDownBool__Boolean, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdInitUIVoicePlayerListItems()", InvokeUserCode_CmdInitUIVoicePlayerListItems, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdCreateUIVoicePlayerItem()", InvokeUserCode_CmdCreateUIVoicePlayerItem, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetLocalPlayerParent(UnityEngine.Vector3)", InvokeUserCode_CmdSetLocalPlayerParent__Vector3, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdRemoveUIVoicePlayerItem()", InvokeUserCode_CmdRemoveUIVoicePlayerItem, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::AddNewPlayerLink(System.String)", InvokeUserCode_AddNewPlayerLink__String, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::ChangeSkin(System.String)", InvokeUserCode_ChangeSkin__String, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdInitPlayerState(System.String)", InvokeUserCode_CmdInitPlayerState__String, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdCreateCar(System.String)", InvokeUserCode_CmdCreateCar__String, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdPlayDriveCarAnim()", InvokeUserCode_CmdPlayDriveCarAnim, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdPlayDriveHelicopterAnim()", InvokeUserCode_CmdPlayDriveHelicopterAnim, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdCreateAirplane(System.String)", InvokeUserCode_CmdCreateAirplane__String, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdShowOrHideCurrSitPoint(System.Boolean)", InvokeUserCode_CmdShowOrHideCurrSitPoint__Boolean, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdHideSitPointObj()", InvokeUserCode_CmdHideSitPointObj, true);
        // The connection parameter is part of the registered signature, so it must stay in this
        // position in the method's parameter list.
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetSpaceAuthority(Mirror.NetworkIdentity,Mirror.NetworkConnectionToClient)", InvokeUserCode_CmdSetSpaceAuthority__NetworkIdentity__NetworkConnectionToClient, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdDownloadSpaceAllMusics()", InvokeUserCode_CmdDownloadSpaceAllMusics, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetMusicClips()", InvokeUserCode_CmdSetMusicClips, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdUpdateSpaceId(System.String)", InvokeUserCode_CmdUpdateSpaceId__String, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSpaceId(UnityEngine.GameObject,System.String)", InvokeUserCode_CmdSpaceId__GameObject__String, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::FireballAttack(UnityEngine.Vector3)", InvokeUserCode_FireballAttack__Vector3, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::SwitchPlayerState(System.String)", InvokeUserCode_SwitchPlayerState__String, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetPlayerState(System.String)", InvokeUserCode_CmdSetPlayerState__String, true);
        RemoteProcedureCalls.RegisterCommand(typeof(MirrorPlayer), "System.Void MirrorPlayer::CmdSetPlayerSitPos(UnityEngine.Vector3)", InvokeUserCode_CmdSetPlayerSitPos__Vector3, true);
        // Client calls take no authority flag. They run on clients when the server invokes them.
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::RpcInitUIVoicePlayerListItems()", InvokeUserCode_RpcInitUIVoicePlayerListItems);
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::RpcCreateUIVoicePlayerItem()", InvokeUserCode_RpcCreateUIVoicePlayerItem);
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::RpcSetLocalPlayerScale(UnityEngine.Vector3)", InvokeUserCode_RpcSetLocalPlayerScale__Vector3);
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::RpcRemoveUIVoicePlayerItem()", InvokeUserCode_RpcRemoveUIVoicePlayerItem);
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::RpcCreateCar(System.String)", InvokeUserCode_RpcCreateCar__String);
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::RpcPlayDriveCarAnim()", InvokeUserCode_RpcPlayDriveCarAnim);
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::RpcPlayDriveHelicopterAnim()", InvokeUserCode_RpcPlayDriveHelicopterAnim);
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::RpcCreateAirplane(System.String)", InvokeUserCode_RpcCreateAirplane__String);
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::RpcShowOrHideCurrSitPoint(System.Boolean)", InvokeUserCode_RpcShowOrHideCurrSitPoint__Boolean);
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::RpcHideSitPointObj()", InvokeUserCode_RpcHideSitPointObj);
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::RpcCreateSpaceAllObjs(UnityEngine.GameObject,TemplateData)", InvokeUserCode_RpcCreateSpaceAllObjs__GameObject__TemplateData);
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::RpcSetMusicClips()", InvokeUserCode_RpcSetMusicClips);
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::RpcUpdateSpaceLikesAndViewsInfo(UnityEngine.GameObject,System.String)", InvokeUserCode_RpcUpdateSpaceLikesAndViewsInfo__GameObject__String);
        // This is registered as a client call even though its name does not begin with Rpc. The
        // signature text must still match the method exactly.
        RemoteProcedureCalls.RegisterRpc(typeof(MirrorPlayer), "System.Void MirrorPlayer::SendPlayerStateToClient(System.String)", InvokeUserCode_SendPlayerStateToClient__String);
    }

    // The invokers registered above that MirrorPlayer.SyncVarsAndInvokers.cs does not hold: each reads the arguments in
    // the call's order and runs the call (a NetworkConnectionToClient argument is the sender).
    protected static void InvokeUserCode_CmdCreateAirplane__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active) { Debug.LogError("Command CmdCreateAirplane called on client."); return; }
        ((MirrorPlayer)obj).CmdCreateAirplane(reader.ReadString());
    }
    protected static void InvokeUserCode_CmdShowOrHideCurrSitPoint__Boolean(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active) { Debug.LogError("Command CmdShowOrHideCurrSitPoint called on client."); return; }
        ((MirrorPlayer)obj).CmdShowOrHideCurrSitPoint(reader.ReadBool());
    }
    protected static void InvokeUserCode_CmdHideSitPointObj(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active) { Debug.LogError("Command CmdHideSitPointObj called on client."); return; }
        ((MirrorPlayer)obj).CmdHideSitPointObj();
    }
    protected static void InvokeUserCode_CmdSetSpaceAuthority__NetworkIdentity__NetworkConnectionToClient(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active) { Debug.LogError("Command CmdSetSpaceAuthority called on client."); return; }
        ((MirrorPlayer)obj).CmdSetSpaceAuthority(reader.ReadNetworkIdentity(), senderConnection);
    }
    protected static void InvokeUserCode_CmdDownloadSpaceAllMusics(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active) { Debug.LogError("Command CmdDownloadSpaceAllMusics called on client."); return; }
        ((MirrorPlayer)obj).CmdDownloadSpaceAllMusics();
    }
    protected static void InvokeUserCode_CmdSetMusicClips(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active) { Debug.LogError("Command CmdSetMusicClips called on client."); return; }
        ((MirrorPlayer)obj).CmdSetMusicClips();
    }
    protected static void InvokeUserCode_CmdUpdateSpaceId__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active) { Debug.LogError("Command CmdUpdateSpaceId called on client."); return; }
        ((MirrorPlayer)obj).CmdUpdateSpaceId(reader.ReadString());
    }
    protected static void InvokeUserCode_CmdSpaceId__GameObject__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active) { Debug.LogError("Command CmdSpaceId called on client."); return; }
        ((MirrorPlayer)obj).CmdSpaceId(reader.ReadGameObject(), reader.ReadString());
    }
    protected static void InvokeUserCode_FireballAttack__Vector3(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active) { Debug.LogError("Command FireballAttack called on client."); return; }
        ((MirrorPlayer)obj).FireballAttack(reader.ReadVector3());
    }
    protected static void InvokeUserCode_SwitchPlayerState__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active) { Debug.LogError("Command SwitchPlayerState called on client."); return; }
        ((MirrorPlayer)obj).SwitchPlayerState(reader.ReadString());
    }
    protected static void InvokeUserCode_CmdSetPlayerState__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active) { Debug.LogError("Command CmdSetPlayerState called on client."); return; }
        ((MirrorPlayer)obj).CmdSetPlayerState(reader.ReadString());
    }
    protected static void InvokeUserCode_CmdSetPlayerSitPos__Vector3(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active) { Debug.LogError("Command CmdSetPlayerSitPos called on client."); return; }
        ((MirrorPlayer)obj).CmdSetPlayerSitPos(reader.ReadVector3());
    }
    protected static void InvokeUserCode_RpcPlayDriveHelicopterAnim(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active) { Debug.LogError("RPC RpcPlayDriveHelicopterAnim called on server."); return; }
        ((MirrorPlayer)obj).UserCode_RpcPlayDriveHelicopterAnim();
    }
    protected static void InvokeUserCode_RpcCreateAirplane__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active) { Debug.LogError("RPC RpcCreateAirplane called on server."); return; }
        ((MirrorPlayer)obj).RpcCreateAirplane(reader.ReadString());
    }
    protected static void InvokeUserCode_RpcShowOrHideCurrSitPoint__Boolean(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active) { Debug.LogError("RPC RpcShowOrHideCurrSitPoint called on server."); return; }
        ((MirrorPlayer)obj).RpcShowOrHideCurrSitPoint(reader.ReadBool());
    }
    protected static void InvokeUserCode_RpcHideSitPointObj(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active) { Debug.LogError("RPC RpcHideSitPointObj called on server."); return; }
        ((MirrorPlayer)obj).RpcHideSitPointObj();
    }
    protected static void InvokeUserCode_RpcCreateSpaceAllObjs__GameObject__TemplateData(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active) { Debug.LogError("RPC RpcCreateSpaceAllObjs called on server."); return; }
        ((MirrorPlayer)obj).RpcCreateSpaceAllObjs(reader.ReadGameObject(), reader.Read<TemplateData>());
    }
    protected static void InvokeUserCode_RpcSetMusicClips(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active) { Debug.LogError("RPC RpcSetMusicClips called on server."); return; }
        ((MirrorPlayer)obj).RpcSetMusicClips();
    }
    protected static void InvokeUserCode_RpcUpdateSpaceLikesAndViewsInfo__GameObject__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active) { Debug.LogError("RPC RpcUpdateSpaceLikesAndViewsInfo called on server."); return; }
        ((MirrorPlayer)obj).RpcUpdateSpaceLikesAndViewsInfo(reader.ReadGameObject(), reader.ReadString());
    }
    protected static void InvokeUserCode_SendPlayerStateToClient__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active) { Debug.LogError("RPC SendPlayerStateToClient called on server."); return; }
        ((MirrorPlayer)obj).SendPlayerStateToClient(reader.ReadString());
    }

	/// <summary>
	/// When forceAll is false, only values whose dirty bit is set are sent.
	/// </summary>
	public override void SerializeSyncVars (NetworkWriter writer, bool forceAll) {
		// The base class writes first, so its data comes before these fields on the wire.
		// DeserializeSyncVars calls its base first for the same reason.
		base.SerializeSyncVars(writer, forceAll);
		// With forceAll, every field is written in a fixed order and no dirty mask comes first.
		// DeserializeSyncVars reads this back when initialState is true, so the two lists must
		// stay in the same order with the same value types.
		if (forceAll)
		{
			writer.WriteString(playerNameAndSkinCode);
            writer.WriteString(playerAnimState);
            writer.WriteVector3(playerSitPos);
			writer.WriteString(avatarSkin);
			writer.WriteString(serverUserId);
			writer.WriteString(serverSessionId);
            writer.WriteBool(isEnterSpace);
            writer.WriteBool(isCanDoubleClick);
            writer.WriteBool(isRotateAroundPlayer);
            writer.WriteBool(isOtherInterac);
            writer.WriteBool(isCanCtrlUser);
            writer.WriteString(currPlayerState);
            writer.WriteBool(isLoading);
            writer.WriteBool(isStartDetectPlayerPos);
            writer.WriteBool(isCanSwitchPlayerState);
            writer.WriteBool(isEndDragSpace);
            writer.WriteBool(isPlayDanceAnim);
            writer.WriteBool(isSitDown);
            writer.WriteString(playerCurrState);
            writer.WriteString(spaceId);
            writer.WriteVector3(currSpacePos);
            // This return stops the full state from also being followed by a dirty mask.
            return;
		}
		
		// The mask goes first so the reader knows which values follow. Bit n stands for the nth
		// field in the order used below, counting from zero. For example, if only playerSitPos (4)
		// and spaceId (524288) changed, the mask is 524292 and just those two values follow, in
		// that order.
		writer.WriteVarULong(syncVarDirtyBits);
		// Each test checks one bit of the mask. The write order from top to bottom is part of the
		// wire format.
		if ((syncVarDirtyBits & 1ul) != 0L) { writer.WriteString(playerNameAndSkinCode); }
        if ((syncVarDirtyBits & 2ul) != 0L) { writer.WriteString(playerAnimState); }
        if ((syncVarDirtyBits & 4ul) != 0L) { writer.WriteVector3(playerSitPos); }
        if ((syncVarDirtyBits & 8ul) != 0L) { writer.WriteString(avatarSkin); }
		if ((syncVarDirtyBits & 16ul) != 0L) { writer.WriteString(serverUserId); }
		if ((syncVarDirtyBits & 32ul) != 0L) { writer.WriteString(serverSessionId); }
        if ((syncVarDirtyBits & 64ul) != 0L) { writer.WriteBool(isEnterSpace); }
        if ((syncVarDirtyBits & 128ul) != 0L) { writer.WriteBool(isCanDoubleClick); }
        if ((syncVarDirtyBits & 256ul) != 0L) { writer.WriteBool(isRotateAroundPlayer); }
        if ((syncVarDirtyBits & 512ul) != 0L) { writer.WriteBool(isOtherInterac); }
        if ((syncVarDirtyBits & 1024ul) != 0L) { writer.WriteBool(isCanCtrlUser); }
        if ((syncVarDirtyBits & 2048ul) != 0L) { writer.WriteString(currPlayerState); }
        if ((syncVarDirtyBits & 4096ul) != 0L) { writer.WriteBool(isLoading); }
        if ((syncVarDirtyBits & 8192ul) != 0L) { writer.WriteBool(isStartDetectPlayerPos); }
        if ((syncVarDirtyBits & 16384ul) != 0L) { writer.WriteBool(isCanSwitchPlayerState); }
        if ((syncVarDirtyBits & 32768ul) != 0L) { writer.WriteBool(isEndDragSpace); }
        if ((syncVarDirtyBits & 65536ul) != 0L) { writer.WriteBool(isPlayDanceAnim); }
        if ((syncVarDirtyBits & 131072ul) != 0L) { writer.WriteBool(isSitDown); }
        if ((syncVarDirtyBits & 262144ul) != 0L) { writer.WriteString(playerCurrState); }
        if ((syncVarDirtyBits & 524288ul) != 0L) { writer.WriteString(spaceId); }
        // This is the last and highest bit, 1 << 20. A new field would take 2097152 here and the
        // next read in DeserializeSyncVars.
        if ((syncVarDirtyBits & 1048576ul) != 0L) { writer.WriteVector3(currSpacePos); }
	}

	/// <summary>
	/// When initialState is false, only the fields flagged in the leading mask are read.
	/// </summary>
	public override void DeserializeSyncVars (NetworkReader reader, bool initialState) {
		// The base class reads first, matching the order in SerializeSyncVars.
		base.DeserializeSyncVars(reader, initialState);
		// The initial state carries every field with no mask, in the same order as the forceAll
		// branch of SerializeSyncVars. Adding, removing or reordering a field means changing that
		// branch, this branch and both dirty-bit branches together.
		if (initialState) {
			// Fields with a hook pass it here so a new value can run it on the client. Fields
			// given null change quietly, and any visuals that depend on them must read them
			// directly.
			GeneratedSyncVarDeserialize(ref playerNameAndSkinCode, SyncPlayerNameAndSkinCode, reader.ReadString());
            GeneratedSyncVarDeserialize(ref playerAnimState, null, reader.ReadString());
            GeneratedSyncVarDeserialize(ref playerSitPos, null, reader.ReadVector3());
            GeneratedSyncVarDeserialize(ref avatarSkin, ProcessAvatarSkin, reader.ReadString());
			GeneratedSyncVarDeserialize(ref serverUserId, null, reader.ReadString());
			GeneratedSyncVarDeserialize(ref serverSessionId, null, reader.ReadString());
			GeneratedSyncVarDeserialize(ref isEnterSpace, null, reader.ReadBool());
			GeneratedSyncVarDeserialize(ref isCanDoubleClick, null, reader.ReadBool());
			GeneratedSyncVarDeserialize(ref isRotateAroundPlayer, null, reader.ReadBool());
			GeneratedSyncVarDeserialize(ref isOtherInterac, null, reader.ReadBool());
			GeneratedSyncVarDeserialize(ref isCanCtrlUser, null, reader.ReadBool());
			GeneratedSyncVarDeserialize(ref currPlayerState, null, reader.ReadString());
			GeneratedSyncVarDeserialize(ref isLoading, null, reader.ReadBool());
			GeneratedSyncVarDeserialize(ref isStartDetectPlayerPos, null, reader.ReadBool());
			GeneratedSyncVarDeserialize(ref isCanSwitchPlayerState, null, reader.ReadBool());
			GeneratedSyncVarDeserialize(ref isEndDragSpace, null, reader.ReadBool());
			GeneratedSyncVarDeserialize(ref isPlayDanceAnim, null, reader.ReadBool());
			GeneratedSyncVarDeserialize(ref isSitDown, null, reader.ReadBool());
            GeneratedSyncVarDeserialize(ref playerCurrState, SyncPlayerCurrState, reader.ReadString());
            GeneratedSyncVarDeserialize(ref spaceId, SyncSpaceId, reader.ReadString());
            GeneratedSyncVarDeserialize(ref currSpacePos, SyncSpacePos, reader.ReadVector3());
            // This return stops the reader from reading a mask that was never written.
            return;
		}
		
		// This must mirror SerializeSyncVars exactly: the same bit for each field and the same
		// read order. If one bit or one read type is out of step, every later value is read from
		// the wrong bytes.
		long dirty = (long)reader.ReadVarULong(); 
		// Each bit value here must equal the bit used for the same field in SerializeSyncVars.
		if ((dirty & 1L) != 0L) { GeneratedSyncVarDeserialize(ref playerNameAndSkinCode, SyncPlayerNameAndSkinCode, reader.ReadString()); }
        if ((dirty & 2L) != 0L) { GeneratedSyncVarDeserialize(ref playerAnimState, null, reader.ReadString()); }
        if ((dirty & 4L) != 0L) { GeneratedSyncVarDeserialize(ref playerSitPos, null, reader.ReadVector3()); }
        if ((dirty & 8L) != 0L) { GeneratedSyncVarDeserialize(ref avatarSkin, ProcessAvatarSkin, reader.ReadString()); }
		if ((dirty & 16L) != 0L) { GeneratedSyncVarDeserialize(ref serverUserId, null, reader.ReadString()); }
		if ((dirty & 32L) != 0L) { GeneratedSyncVarDeserialize(ref serverSessionId, null, reader.ReadString()); }
		if ((dirty & 64L) != 0L) { GeneratedSyncVarDeserialize(ref isEnterSpace, null, reader.ReadBool()); }
		if ((dirty & 128L) != 0L) { GeneratedSyncVarDeserialize(ref isCanDoubleClick, null, reader.ReadBool()); }
		if ((dirty & 256L) != 0L) { GeneratedSyncVarDeserialize(ref isRotateAroundPlayer, null, reader.ReadBool()); }
		if ((dirty & 512L) != 0L) { GeneratedSyncVarDeserialize(ref isOtherInterac, null, reader.ReadBool()); }
		if ((dirty & 1024L) != 0L) { GeneratedSyncVarDeserialize(ref isCanCtrlUser, null, reader.ReadBool()); }
		if ((dirty & 2048L) != 0L) { GeneratedSyncVarDeserialize(ref currPlayerState, null, reader.ReadString()); }
		if ((dirty & 4096L) != 0L) { GeneratedSyncVarDeserialize(ref isLoading, null, reader.ReadBool()); }
		if ((dirty & 8192L) != 0L) { GeneratedSyncVarDeserialize(ref isStartDetectPlayerPos, null, reader.ReadBool()); }
		if ((dirty & 16384L) != 0L) { GeneratedSyncVarDeserialize(ref isCanSwitchPlayerState, null, reader.ReadBool()); }
		if ((dirty & 32768L) != 0L) { GeneratedSyncVarDeserialize(ref isEndDragSpace, null, reader.ReadBool()); }
		if ((dirty & 65536L) != 0L) { GeneratedSyncVarDeserialize(ref isPlayDanceAnim, null, reader.ReadBool()); }
		if ((dirty & 131072L) != 0L) { GeneratedSyncVarDeserialize(ref isSitDown, null, reader.ReadBool()); }
        if ((dirty & 262144L) != 0L) { GeneratedSyncVarDeserialize(ref playerCurrState, SyncPlayerCurrState, reader.ReadString()); }
        if ((dirty & 524288L) != 0L) { GeneratedSyncVarDeserialize(ref spaceId, SyncSpaceId, reader.ReadString()); }
        if ((dirty & 1048576L) != 0L) { GeneratedSyncVarDeserialize(ref currSpacePos, SyncSpacePos, reader.ReadVector3()); }
    }
}
