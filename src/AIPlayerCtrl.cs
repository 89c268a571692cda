using UnityEngine;

/// <summary>
/// 空间里的 AI 角色：空间里有它时显示 AI 对话按钮。
/// </summary>
public class AIPlayerCtrl : MonoBehaviour
{
}
