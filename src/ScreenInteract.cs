using UnityEngine;

/// <summary>
/// 屏幕交互按钮当前的功能（截图、录像、电影模式），UIMain 点击时读取。
/// </summary>
public class ScreenInteract : MonoBehaviour
{
    public ScreenInteractType screenInteractType = ScreenInteractType.None;
}
