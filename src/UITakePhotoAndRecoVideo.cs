using UnityEngine;
using UnityEngine.UI;
using UIShapes;
using UnityEngine.Events;
using YBC.AntiAddictionUIKit;
using MS;
using LitJson;
using Boxophobic.StyledGUI;
using Mapbox.Unity.Utilities;
using DG.Tweening;
using TriLibCore.Utils;
using Battlehub.RTCommon;

public class UITakePhotoAndRecoVideo : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
