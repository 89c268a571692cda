/*
 * Forwards every change to the player list to ActivateCarForLastPlayer, ignoring the operation
 * type and index.
 */
using Mirror;

public partial class CarRaceMirrorPlayer
{
    /// <summary>
    /// 新玩家加入列表时（"车名;netId"），显示该玩家选择的车，同 ActivateCarForLastPlayer。
    /// </summary>
    void PlayerList_Callback(SyncList<string>.Operation op, int itemIndex, string oldItem, string newItem)
    {
        ActivateCarForLastPlayer(oldItem, newItem);
    }
}
