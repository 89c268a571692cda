using UnityEngine;

/// <summary>
/// 菜单管理：Ins 收到本机玩家形象创建完成的通知；Ctrl 是菜单的当前控制状态
/// （拍全身照时面向摄像机、正在播放跳跃动作、HUD 摄像机）。
/// </summary>
public class MenuMgr
{
    public static MenuMgr Ins { get; } = new MenuMgr();

    public static MenuCtrl Ctrl { get; } = new MenuCtrl();

    /// <summary>本机玩家的形象是否已创建</summary>
    public bool isPlayerAvatarCreated;

    public void OnCreatePlayerAvatarEnd()
    {
        isPlayerAvatarCreated = true;
    }
}

/// <summary>
/// 菜单的控制状态。
/// </summary>
public class MenuCtrl
{
    //拍全身照时为 true，玩家的视线转向 HUD 摄像机
    public bool IsFaceCamera;

    //正在播放跳跃动作时为 true，动作层不再切换
    public bool playingJumpMotion;

    //HUD 摄像机（拍照时用）
    public Camera CameraHUD;
}
