using Mirror;
using UnityEngine;
using MS;

public partial class MirrorPlayer : NetworkBehaviour
{
    #region Tool

    /// <summary>
    /// 设置绑定Synclist
    /// </summary>
    /// <param name="op"></param>
    /// <param name="newItem"></param>
    private async void SetSyncListStuffPurchaseIdsCallback(SyncList<string>.Operation op, string newItem)
    {
    }

    #endregion Tool
}
