/*
 * Exposes the minimap camera through a static instance so other code can send its picture into a
 * RenderTexture.
 */
using UnityEngine;

/// <summary>
/// 小地图相机：把俯视地图的相机画面输出到 UI 的 RenderTexture。
/// </summary>
public class CamMapMgr : MonoBehaviour
{
    public static CamMapMgr Ins { get; private set; }

    public Camera mapCam;

    private void Awake()
    {
        Ins = this;
        // If no camera is assigned, it falls back to the Camera on this object.
        if (mapCam == null)
        {
            mapCam = GetComponent<Camera>();
        }
    }

    public void SetMapCamTargetTexture(RenderTexture renderTexture)
    {
        if (mapCam != null)
        {
            mapCam.targetTexture = renderTexture;
        }
    }
}
