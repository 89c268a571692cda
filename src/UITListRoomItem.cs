/*
 * A room list item whose data class has no fields. Awake registers the click handler once, and
 * SetSelected swaps the background between the selected and default sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;

/// <summary>
/// 房间管理界面Item的数据类
/// </summary>
public class UITListRoomData :MS.TDataBase
{
}

/// <summary>
/// 房间管理界面Item
/// </summary>
public class UITListRoomItem : MS.TItemBase<UITListRoomData>
{
    public Image imageBackground;
    public Text textRoomName;

    /// <summary>
    /// 一些组件的监听需要在初始化组件时添加一次,刷新显示时不再重复添加
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        MS.Trigger.Get(this.gameObject).onClick += ClickSelf;
    }

    /// <summary>
    /// 更新房间信息
    /// </summary>
    protected override void RefreshUI()
    {
        base.RefreshUI();
    }

    /// <summary>
    /// 选中
    /// </summary>
    /// <param name="selected"></param>
    public void SetSelected(bool selected)
    {
        // true picks "RoomItemSelected" and false picks "RoomItemDefault". The sprite returned by
        // LoadAssetAsync is assigned directly.
        string nameSprite = selected ? "RoomItemSelected" : "RoomItemDefault";
        Sprite sprite = MS.AssetMgr.Ins.LoadAssetAsync<Sprite>(nameSprite);
        imageBackground.sprite = sprite;
    }

    private void ClickSelf(GameObject sender)
    {
    }
}
