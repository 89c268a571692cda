using UnityEngine;

/// <summary>
/// 触控/鼠标管理：每帧从主摄像机沿鼠标位置发射射线，currWorldPoint 是鼠标所指的世界位置，
/// 没有指到物体时为 Vector3.zero。
/// </summary>
public class TouchManagerGT : MonoBehaviour
{
    private static TouchManagerGT ins;

    public static TouchManagerGT Ins
    {
        get
        {
            if (ins == null)
            {
                ins = new GameObject(nameof(TouchManagerGT)).AddComponent<TouchManagerGT>();
            }
            return ins;
        }
    }

    public Vector3 currWorldPoint;

    private void Awake()
    {
        if (ins == null)
        {
            ins = this;
        }
    }

    private void Update()
    {
        currWorldPoint = Vector3.zero;
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            currWorldPoint = hit.point;
        }
    }
}
