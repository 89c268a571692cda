/*
 * A component made only of three references assigned in the inspector.
 */
using UnityEngine;

/// <summary>
/// 空间里的会议介绍屏：mainCanvas 在全屏和世界空间之间切换；创建、邀请按钮只给空间管理员显示。
/// </summary>
public class IntroScreen : MonoBehaviour
{
    public Canvas mainCanvas;
    public GameObject createBtnObj;
    public GameObject inviteBtnObj;
}
