/*
 * A MonoBehaviour with empty Start and Update methods, so attaching it adds no behaviour of its
 * own.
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

public class UITakePhotoAndRecoVideo : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
