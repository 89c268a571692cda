using UnityEngine;

/// <summary>
/// 输入管理：vectors 是按键方向序号对应的本地方向（0 前、1 后、2 左、3 右）。
/// </summary>
public class InputMgr
{
    public static InputMgr Ins { get; } = new InputMgr();

    public Vector3[] vectors = { Vector3.forward, Vector3.back, Vector3.left, Vector3.right };
}
