using MS;
using UnityEngine;

/// <summary>
/// 登录界面：选择登录方式的窗口（SelectLoginType）、平台登录窗口（PlatformLogin）和玩家形象选择。
/// The open child window's name is kept in PlayerPrefs under LocalData.childLoginWinName, and the
/// panel opens on that window again.
/// </summary>
public class UILogin : UIBase
{
    public GameObject selectLoginTypeObj;

    public override void Open(params object[] args)
    {
        base.Open(args);

        string childName = PlayerPrefs.GetString(LocalData.childLoginWinName, nameof(SelectLoginType));
        Transform child = selectLoginTypeObj.transform.parent.Find(childName);
        if (child != null && child.gameObject != selectLoginTypeObj)
        {
            selectLoginTypeObj.SetActive(false);
            child.gameObject.SetActive(true);
        }
        else
        {
            selectLoginTypeObj.SetActive(true);
        }
    }

    /// <summary>
    /// 显示或隐藏全部玩家形象选项（登录中、登录成功后隐藏）。
    /// </summary>
    public void SetActiveAllPlayerAvatarToggles(bool isActive)
    {
        foreach (PlayerAvatarItem item in GetComponentsInChildren<PlayerAvatarItem>(true))
        {
            item.togglePlayerAvatar.gameObject.SetActive(isActive);
        }
    }
}
