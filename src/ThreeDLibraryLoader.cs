/*
 * OnLoad resets loadIndex to 0, and OnProgress counts each report that reaches 1. The model is
 * attached only on the first such report after the reset.
 */
using TriLibCore;
using UnityEngine;

/// <summary>
/// 把下载到的 3D 库模型装进空间里的 3D 库占位物体 threeDLibraryObj：第一次报告加载完成时，
/// 模型挂到占位物体下（原点、半尺寸），关掉占位图标。
/// </summary>
public class ThreeDLibraryLoader
{
    public GameObject threeDLibraryObj;
    public int loadIndex;

    public void OnLoad(AssetLoaderContext assetLoaderContext)
    {
        Debugger.Log("OnLoad   Model loaded. Loading materials.");
        loadIndex = 0;
    }

    public void OnProgress(AssetLoaderContext assetLoaderContext, float progress)
    {
        // Progress can reach 1 more than once; only the first report attaches the model.
        if (progress < 1)
        {
            return;
        }
        loadIndex++;
        // If the holder or the loaded root is missing on that first report, the count has still
        // moved past 1, so later reports do not try again.
        if (loadIndex != 1 || threeDLibraryObj == null || assetLoaderContext.RootGameObject == null)
        {
            return;
        }
        Transform model = assetLoaderContext.RootGameObject.transform;
        model.parent = threeDLibraryObj.transform;
        model.localPosition = Vector3.zero;
        model.localEulerAngles = Vector3.zero;
        model.localScale = Vector3.one * 0.5f;
        SpriteRenderer spriteRenderer = threeDLibraryObj.GetComponentInChildren<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            // Only the first SpriteRenderer found is hidden.
            spriteRenderer.gameObject.SetActive(false);
        }
    }
}
