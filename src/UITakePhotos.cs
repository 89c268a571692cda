/*
 * Runs a photo mode for taking a thumbnail of the edited space. Enabling the panel hides the
 * skyboxes on the occlusion and main cameras and swaps the main camera's follow controllers for
 * TakePhotosCam. Both buttons undo those changes, reopen the editor panels and player input, and
 * close. The photo button first renders the main camera into LocalData.spaceThumbTexture2D.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MS;
using LitJson;
using Mapbox.Unity.Utilities;
using DG.Tweening;
using TriLibCore.Utils;
using Battlehub.RTCommon;

public class UITakePhotos : UIBase
{
    public Button btnReturn;
    public Button btnTakePhotos;
    protected override void Awake()
    {
        base.Awake();

        // Any component toggled in OnEnable must also be restored here and in the photo handler
        // below, which repeats the same steps.
        btnReturn.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            UIMgr.Ins.Open2DUI(UIType.UIEditorSpace);
            UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
            UIMgr.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
            UIMgr.Ins.Open2DUI(UIType.UISetExtraFunction);
            //关闭编辑空间3d场景UI相机，恢复到第三人称旋转的摄像机
            EditorSpaceMgr.Ins.TranspOcclusCam.GetComponent<Skybox>().enabled = true;
            Camera.main.GetComponent<Skybox>().enabled = true;
            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true; // 第一人称
            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true; // 第三人称
            Camera.main.GetComponent<TakePhotosCam>().enabled = false; // 拍照的镜头
            var player = PlayerRolesMaster.Ins.GetCurrPlayer();
            if (player != null)
            {
                player.GetComponent<LocalPlayerControl>().enabled = true;
            }
            Close();
        });

        btnTakePhotos.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlaySpecificAudio("TakePhotosClip");

            // Captures at the current screen size with a 24-bit depth buffer, so the thumbnail
            // matches the view the user framed.
            int width = UnityEngine.Screen.width;
            int height = UnityEngine.Screen.height;
            RenderTexture rt = new RenderTexture(width, height, 24);
            // Setting targetTexture before Render sends this single frame into rt instead of the
            // screen.
            Camera.main.targetTexture = rt;
            Camera.main.Render();
            // ReadPixels copies from the active render texture, so rt must be active before the
            // read.
            RenderTexture.active = rt;

            LocalData.spaceThumbTexture2D = new Texture2D(width, height, TextureFormat.RGB24, false);
            LocalData.spaceThumbTexture2D.ReadPixels(new UnityEngine.Rect(0, 0, width, height), 0, 0);
            // Apply uploads the read pixels to the GPU copy of the texture. Without it, only the
            // CPU-side data changes.
            LocalData.spaceThumbTexture2D.Apply();

            // Both references are cleared before rt is destroyed, so the camera draws to the
            // screen again and no reference to the destroyed texture remains.
            Camera.main.targetTexture = null;
            RenderTexture.active = null;
            GameObject.Destroy(rt);

            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Thumbnail taken");
            UIMgr.Ins.Open2DUI(UIType.UIEditorSpace);
            UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
            UIMgr.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);

            UIMgr.Ins.Open2DUI(UIType.UISetExtraFunction);
            EditorSpaceMgr.Ins.TranspOcclusCam.GetComponent<Skybox>().enabled = true;

            //关闭编辑空间3d场景UI相机，恢复到第三人称旋转的摄像机
            Camera.main.GetComponent<Skybox>().enabled = true;
            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true; // 第一人称
            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true; // 第三人称
            Camera.main.GetComponent<TakePhotosCam>().enabled = false; // 拍照的镜头
            var player = PlayerRolesMaster.Ins.GetCurrPlayer();
            if (player != null)
            {
                player.GetComponent<LocalPlayerControl>().enabled = true;
            }
            Close();

        }
        );
    }

    /// <summary>
    /// Each switch here has a matching restore in both button handlers, and the skyboxes stay off
    /// while photo mode is open.
    /// </summary>
    protected override void OnEnable()//打开界面
    {
        base.OnEnable();
        EditorSpaceMgr.Ins.TranspOcclusCam.GetComponent<Skybox>().enabled = false;
        Camera.main.GetComponent<Skybox>().enabled = false;
        Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false; // 第一人称
        Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false; // 第三人称
        Camera.main.GetComponent<TakePhotosCam>().enabled = true; // 拍照的镜头
    }

}
