/*
 * Drives the treasure box requests and places markers on the Mapbox map. Start hooks map
 * initialization, which sets both map flags once the visualizer finishes. It also begins a chain
 * in which each request reports to SrvRequester1_VisitSrvResourceEnd: after three seconds the tip
 * reply opens the box by its summaryId, the open reply passes the treasure to PickTreasure, and
 * the pick reply is logged. A GetTreasureBoxes reply instead places a sphere for each box and
 * opens each one. currentSummaryId, set from the tip reply, is the id that PickTreasure sends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using Mapbox.Unity.Map;
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using UnityEngine;

public class TreasureSetter : MonoBehaviour
{
    private AbstractMap _map;
    private string mapUpdateCustomUrl = "";
    private Vector2dBounds currentBounds;
    private bool IsMapInitialized;
    private string currentSummaryId = "";
    void Start()
    {
        _map = gameObject.GetComponent<AbstractMap>();
        if (_map != null)
        {
            // Without an AbstractMap on this GameObject, the map flags are never set.
            _map.OnInitialized += _map_OnInitialized;
            _map.OnUpdated += _map_OnUpdated;
        }
        else
        {
            Debugger.Log("AbstractMap is null");
        }
        #region New


        StartCoroutine(LoadResources());

        #endregion
    }


    private void ShowQuestions(AnswerQuestions qa)
    {
        foreach (var q in qa.qas)
        {
            Debugger.Log(q.QuestionName);
        }
    }

    private void _map_OnUpdated()
    {

    }

    private void _map_OnInitialized()
    {
        _map.MapVisualizer.OnMapVisualizerStateChanged += s =>
        {
            // The handler stays subscribed after this component is destroyed; Unity's overloaded
            // == then makes this compare equal to null, so it returns early.
            if (this == null)
            {
                return;
            }
            if (s == ModuleState.Finished)
            {
                MathCalc.IsMapInitialized = true;
                IsMapInitialized = true;
            }

        };
    }

    private bool IsMapInited()
    {
        return IsMapInitialized;
    }

    #region NewReg
    /// <summary>
    /// Every retriever created here reports back through SrvRequester1_VisitSrvResourceEnd, which
    /// starts the next step of the chain.
    /// </summary>
    private IEnumerator LoadResources()
    {
        // Each request uses a new retriever with the same handler attached, so replies are told
        // apart only by their Information string.
        TreasureResourceRetriver treasureResource = new TreasureResourceRetriver();
        treasureResource.VisitTreasureResourceEnd += SrvRequester1_VisitSrvResourceEnd;
        yield return StartCoroutine(treasureResource.TipTreasureBox(LocalData.currSceneName));
    }
    /// <summary>
    /// 打开藏宝箱
    /// </summary>
    private IEnumerator OpenTreasureBox(TreasureBox cm)
    {
        TreasureResourceRetriver treasureResource = new TreasureResourceRetriver();
        treasureResource.VisitTreasureResourceEnd += SrvRequester1_VisitSrvResourceEnd;
        yield return StartCoroutine(treasureResource.OpenTreasureBox(cm.summaryId));
    }

    private IEnumerator OpenTreasureBoxByTip(TipTreasureBox cm)
    {
        TreasureResourceRetriver treasureResource = new TreasureResourceRetriver();
        treasureResource.VisitTreasureResourceEnd += SrvRequester1_VisitSrvResourceEnd;
        yield return StartCoroutine(treasureResource.OpenTreasureBox(cm.summaryId));
    }



    void SrvRequester1_VisitSrvResourceEnd(object sender, InformationEventArgs e)
    {
        Debugger.Log("start to load TreaureModels");
        // Every reply clears the shared request-finished flag before dispatch.
        MathCalc.IsResRequestFinish = false;

        if (e.Information == "GetTreasureBoxes")
        {
            var modles = ((TreasureBoxData)e.VisitResult).data;
            StartCoroutine(SetTreasureModels(modles));
            
            return;
        }

        if (e.Information == "OpenTreasureBox")
        {
            var opendata = (OpenTreasureBoxData)e.VisitResult;
            // Status 6004 is only logged; the data still goes on to ShowTreasures.
            if(opendata.status == 6004)
            {
                Debugger.Log("没有购买地块的用户，已经捡了一个宝箱了，那么就不让捡宝箱了，返回的结果中 status：6004");
            }
      
            ShowTreasures(opendata.data);
            return;
        }

        if (e.Information == "TipTreasureBox")
        {
            var modle = ((TipTreasureBoxData)e.VisitResult).data;
            // The coroutine yields at its three second wait before doing anything else, so
            // currentSummaryId is set well before the open and pick requests that need it.
            StartCoroutine(SetTreasureModelsByTip(modle));

            currentSummaryId = modle.summaryId;
            Debugger.Log("flyPoint:" + modle.flyPoint.lng.ToString());
            return;
        }

        if (e.Information == "PickTreasureBox")
        {
            Debugger.Log(e.VisitResult);
        }
    }

    private void ShowTreasures(Treasure treasure)
    {
        Debugger.Log(treasure.treasureName);
        StartCoroutine(PickTreasure(treasure));
    }

    /// <summary>
    /// 捡宝箱
    /// </summary>
    private IEnumerator PickTreasure(Treasure modle)
    {
        TreasureResourceRetriver treasureResource = new TreasureResourceRetriver();
        treasureResource.VisitTreasureResourceEnd += SrvRequester1_VisitSrvResourceEnd;
        // Sends the summaryId from the last tip reply, not one from the treasure itself, together
        // with the type in NetData.treasure.
        yield return StartCoroutine(treasureResource.PickTreasureBox(this.currentSummaryId, NetData.treasure.type));
    }

    #endregion

    #region Old
    private IEnumerator SetTreasureModelsByTip(TipTreasureBox modle)
    {
        yield return new WaitForSeconds(3);
        MathCalc.IsResRequestFinish = false;
        ServerResRequester serRequester = new ServerResRequester();
        if (modle.point != null)
        {
            // Only a tip reply that has a point opens the box.
            StartCoroutine(OpenTreasureBoxByTip(modle));
        }
    }


    private IEnumerator SetTreasureModels(List<TreasureBox> modles)
    {
        yield return new WaitForSeconds(3);
        MathCalc.IsResRequestFinish = false;

        ServerResRequester serRequester = new ServerResRequester();
        foreach (var model in modles)
        {
            if (!string.IsNullOrEmpty(model.lng.ToString()) && !string.IsNullOrEmpty(model.lat.ToString()))
            {
                StartCoroutine(OpenTreasureBox(model));
                var plant = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                // The coordinates become a Unity position around MathCalc's mercator center and
                // scale; its height is then replaced by the map's elevation there plus 20.
                var unityPos = new Vector2((float)model.LatLng.x, (float)model.LatLng.y).AsUnityPosition(MathCalc.CenterMercator, MathCalc.WorldRelativeScale);
                UnityTile unityTile = null;
                var height = _map.QueryElevation(model.LatLng, out unityTile) + 20;

                // Parenting first makes the following localPosition relative to this transform.
                plant.transform.SetParent(this.transform);
                Debugger.Log("height:" + height.ToString());
                unityPos = new Vector3(unityPos.x, height, unityPos.z);
                plant.transform.localPosition = unityPos;
                // A GUID suffix keeps every marker name unique.
                plant.name = "treasure" + Guid.NewGuid();

            }
        }
    }



    #endregion

    void Update()
    {

    }
}
