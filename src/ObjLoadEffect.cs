/*
 * Shows a loading marker for an object whose asset bundle is being downloaded. Awake starts
 * endless colour pulses on the centre, middle and outer images. SetObjLoadEffectInfo supplies the
 * file path and expected size. While the component is enabled, a repeating invoke compares the
 * file's size on disk with that total and draws the result as a fill bar and a MB text. Update
 * keeps the marker facing the main camera.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 物体加载特效
/// </summary>
public class ObjLoadEffect : MonoBehaviour
{
    public Transform player;
    public RectTransform rectSquares;
    public GameObject loadProgressBGObj;
    public Image imgCenterArea;
    public List<Image> middleAreaImgsList = new List<Image>();
    public List<Image> outerAreaImgsList = new List<Image>();
    public Image imgLoadProgress;
    public Text txtLoadProgress;//从左到右表示 已下载文件/文件总大小
    public Text txtHint;
    public string id, name, ABfilePath;
    public ulong ABfileTotalSize;//该文件对应的AB包文件总大小
    bool checkFileSizeResult;

    float animTime = 0.3f;
    Color startColor = Color.cyan;
    Color centerAreaTargetColor = Color.blue;
    Color middleAreaTargetColor = new Color(1, 0.5f, 0, 1);
    Color outerAreaTargetColor = Color.green;
    public float repeatRate = 2;

    private void Awake()
    {
        imgCenterArea.DOColor(centerAreaTargetColor, animTime).SetLoops(-1, LoopType.Yoyo);

        if (middleAreaImgsList.Count > 0)
        {
            for(int i = 0; i < middleAreaImgsList.Count; i++)
            {
                middleAreaImgsList[i].DOColor(middleAreaTargetColor, animTime).SetLoops(-1, LoopType.Yoyo);
            }
        }

        if (outerAreaImgsList.Count > 0)
        {
            for (int i = 0; i < outerAreaImgsList.Count; i++)
            {
                outerAreaImgsList[i].DOColor(outerAreaTargetColor, animTime).SetLoops(-1, LoopType.Yoyo);
            }
        }
    }

    private void OnEnable()
    {
        // The method is invoked by its string name, so renaming UpdateUILoadProgres requires
        // changing this string and the one in OnDisable.
        InvokeRepeating("UpdateUILoadProgres", 1, repeatRate);//每隔repeatRate秒执行一次，第一次延迟1秒后开始执行
    }

    //更新加载的UI
    public void UpdateUILoadProgres()
    {
        // No progress is drawn until SetObjLoadEffectInfo has supplied a path and the file exists
        // on disk.
        if(string.IsNullOrEmpty(ABfilePath))
        {
            return;
        }

        if(!File.Exists(ABfilePath))
        {
            return;
        }

        //文件总大小
        double ABFileTotalSize = double.Parse(ABfileTotalSize.ToString());

        // 1048576 is 1024*1024, so the byte count becomes MB with two decimals. For example,
        // 5242880 bytes gives "5.00" followed by a cyan "m".
        string strABFileTotalSize = Math.Round(ABFileTotalSize / 1048576, 2).ToString("f2") + "<color=cyan>m</color>";

        //文件已下载大小
        ulong ABfileDownlosdSize = FileHelper.GetFileSize(ABfilePath, out checkFileSizeResult);

        // The success flag written into checkFileSizeResult is not read here.
        double ABFileDownloadSize = double.Parse(ABfileDownlosdSize.ToString());

        string strABFileDownloadSize = Math.Round(ABFileDownloadSize / 1048576, 2).ToString("f2") + "<color=cyan>m</color>";

        //加载进度
        float LoadProgress = (float)ABFileDownloadSize / (float)ABFileTotalSize;
        if(LoadProgress >= 0.8f)
        {
            repeatRate = 1;
        }

        imgLoadProgress.fillAmount = LoadProgress;
        txtLoadProgress.text = strABFileDownloadSize + " / " + strABFileTotalSize;
    }

    private void Update()
    {
        // Camera.main returns the camera tagged MainCamera, and that camera must exist for this
        // call to work.
        transform.LookAt(Camera.main.transform.position);
    }

    /// <summary>
    /// Stores the download details that UpdateUILoadProgres reads, and shows the progress
    /// background.
    /// </summary>
    public void SetObjLoadEffectInfo(string id, string name, string filePath, ulong totalSize)
    {
        rectSquares.localPosition = new Vector3(0, 135, 0);
        loadProgressBGObj.SetActive(true);
        this.id = id;
        // This sets the class's own name field, which hides the inherited Object.name, so the
        // GameObject itself is not renamed.
        this.name = name;
        ABfilePath = filePath;
        ABfileTotalSize = totalSize;
    }

    private void OnDisable()
    {
        CancelInvoke("UpdateUILoadProgres");
    }
}
