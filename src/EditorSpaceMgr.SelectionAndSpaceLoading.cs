/*
 * Follows editor selection with the object panels, and builds a loaded space and its saved
 * contents. IEDelayJudgeWhetherClickObject waits briefly and then reads the runtime scene
 * selection. It compares that selection with LocalData.lastSelectedObj and, based on which
 * controller components each object carries, opens, refreshes or closes the UISetSpaceInfo and
 * UISetObjTextContent panels. LoadSpaceCompleteCallBack places the loaded space prefab under this
 * manager, gives it a base material and a set of container roots stored in LocalData, and hands
 * those to the SpaceTemplate. On re-edit it also starts a coroutine that rebuilds saved items one
 * per frame and finally raises LocalData.isLoadObjFinished. Selection state, the content roots and
 * the loading flags live in static LocalData fields shared with the rest of the program.
 */
using System.Collections;
using System.Collections.Generic;
using Battlehub.RTHandles;
using MS;
using ThirdPersonCamera;
using UnityEngine;
using System;
using YooAsset;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Vector3 = UnityEngine.Vector3;

public partial class EditorSpaceMgr : Entity
{
    /// <summary>
    /// Coroutine that acts on the selection as it stands 0.2 seconds after it starts, not at the
    /// moment it is started. The result lives only in LocalData and the UI: currSelectedObj,
    /// lastSelectedObj and isClickObject are updated, and each panel is opened, updated in place or
    /// closed.
    /// </summary>
    IEnumerator IEDelayJudgeWhetherClickObject()
    {
        yield return new WaitForSeconds(0.2f);
        // With no RuntimeSceneComponent instance nothing happens at all, so the LocalData
        // selection fields keep their old values.
        if (RuntimeSceneComponent.Ins != null)
        {
            // A non-null active object is the "something selected" case. The else branch further
            // down is the "selection cleared" case.
            if (RuntimeSceneComponent.Ins.Selection.activeGameObject != null)
            {
                LocalData.currSelectedObj = RuntimeSceneComponent.Ins.Selection.activeGameObject;
                Debugger.Log("1LocalData.currSelectedObject.name=============" + LocalData.currSelectedObj.name);
                // First stage, which only closes panels: when the selection moves from one object
                // to a different one, the panel that belonged to the old object's kind is closed
                // before any panel is opened for the new one. Reselecting the same object skips
                // this stage.
                if (LocalData.lastSelectedObj != null)
                {
                    if (LocalData.lastSelectedObj != LocalData.currSelectedObj)
                    {
                        // Moving from a text-kind object to an object or art piece closes the text
                        // panel. A previous object counts as text-kind when it has a TextCtrl or
                        // an ObjectCtrl whose objectType is Text.
                        if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null || LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                        {
                            if (LocalData.lastSelectedObj.GetComponent<TextCtrl>() != null)
                            {
                                if (UIMgr.Ins.GetUI<UISetObjTextContent>() != null)
                                {
                                    if (UIMgr.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                                    {
                                        UIMgr.Ins.Close(UIType.UISetObjTextContent);
                                    }
                                }
                            }
                            if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>() != null && LocalData.lastSelectedObj.GetComponent<ObjectCtrl>().objectType == ObjectType.Text)
                            {
                                if (UIMgr.Ins.GetUI<UISetObjTextContent>() != null)
                                {
                                    if (UIMgr.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                                    {
                                        UIMgr.Ins.Close(UIType.UISetObjTextContent);
                                    }
                                }
                            }
                        }
                        // The reverse move, from an object or art piece to a TextCtrl object,
                        // closes the space info panel instead.
                        if (LocalData.currSelectedObj.GetComponent<TextCtrl>() != null)
                        {
                            if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>() != null || LocalData.lastSelectedObj.GetComponent<ArtCtrl>() != null)
                            {
                                if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
                                {
                                    if (UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                    {
                                        UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                                    }
                                }
                            }
                        }
                        // The same reverse rule for an ObjectCtrl of type Text: if the previous
                        // object was an object or art piece, the space info panel is closed.
                        if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null && LocalData.currSelectedObj.GetComponent<ObjectCtrl>().objectType == ObjectType.Text)
                        {
                            if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>() != null || LocalData.lastSelectedObj.GetComponent<ArtCtrl>() != null)
                            {
                                if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
                                {
                                    if (UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                    {
                                        UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                                    }
                                }
                            }
                        }
                    }
                }
                // Second stage, which opens panels. Inactive objects and any object named "AIGirl"
                // get no panel and leave isClickObject unchanged, but they still become
                // lastSelectedObj at the end.
                if (LocalData.currSelectedObj.activeSelf && LocalData.currSelectedObj.name != "AIGirl")
                {
                    ObjectCtrl objectCtrl = null;
                    ArtCtrl artCtrl = null;
                    LocalData.isClickObject = true;
                    // The object named "ZoomVideoMeeting" gets its panel type worked out here, and
                    // then also runs through the general object and art block below.
                    if (LocalData.currSelectedObj.name == "ZoomVideoMeeting")
                    {
                        // ObjectType.None is kept only when the object has neither controller. An
                        // ArtCtrl overrides the ObjectCtrl value because it is read second.
                        ObjectType objectType1 = ObjectType.None;
                        if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null)
                        {
                            objectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
                            objectType1 = objectCtrl.objectType;
                        }
                        if (LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                        {
                            artCtrl = LocalData.currSelectedObj.GetComponent<ArtCtrl>();
                            var strArt = artCtrl.artType.ToString();
                            // Enum.Parse maps an ArtType to the ObjectType member with the same
                            // name. It throws ArgumentException if ObjectType has no member of
                            // that name.
                            objectType1 = (ObjectType)Enum.Parse(typeof(ObjectType), strArt);
                        }
                        // Pattern used for every panel in this method. If the panel exists but is
                        // hidden, Open2DUI shows it for this object. If it is already shown,
                        // UpdateCurrSelectedObj repoints it without reopening. If it does not
                        // exist yet, Open2DUI creates it.
                        if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
                        {
                            if (UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf == false)
                            {
                                UIMgr.Ins.Open2DUI(UIType.UISetSpaceInfo, objectType1, LocalData.currSelectedObj);
                            }
                            else
                            {
                                UIMgr.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objectType1, LocalData.currSelectedObj);
                            }
                        }
                        else
                        {
                            UIMgr.Ins.Open2DUI(UIType.UISetSpaceInfo, objectType1, LocalData.currSelectedObj);
                        }
                    }
                    if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null || LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                    {
                        // ArtCtrl takes priority over ObjectCtrl when an object has both, so an
                        // art piece is never shown with its own ObjectCtrl's type.
                        if (LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                        {
                            artCtrl = LocalData.currSelectedObj.GetComponent<ArtCtrl>();
                            // An art piece bound to a target object shows the panel with the
                            // target's ObjectCtrl type. The target's ObjectCtrl is read without a
                            // null check, so the target must carry one.
                            if (LocalData.currSelectedObj.GetComponent<ArtCtrl>().targetObj != null)
                            {
                                objectCtrl = LocalData.currSelectedObj.GetComponent<ArtCtrl>().targetObj.GetComponent<ObjectCtrl>();
                                if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
                                {
                                    if (UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf == false)
                                    {
                                        UIMgr.Ins.Open2DUI(UIType.UISetSpaceInfo, objectCtrl.objectType, LocalData.currSelectedObj);
                                    }
                                    else
                                    {
                                        UIMgr.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objectCtrl.objectType, LocalData.currSelectedObj);
                                    }
                                }
                                else
                                {
                                    UIMgr.Ins.Open2DUI(UIType.UISetSpaceInfo, objectCtrl.objectType, LocalData.currSelectedObj);
                                }
                            }
                            else
                            {
                                ObjectType objectType1;
                                // An unbound art piece with ArtType.None is shown as
                                // ObjectType.Art. Any other ArtType is mapped by name, as in the
                                // meeting-room case above.
                                if (artCtrl.artType == ArtType.None)
                                {
                                    objectType1 = ObjectType.Art;
                                }
                                else
                                {
                                    var strArt = artCtrl.artType.ToString();
                                    objectType1 = (ObjectType)Enum.Parse(typeof(ObjectType), strArt);
                                }
                                Debugger.Log("objectType1========" + objectType1.ToString());
                                Debugger.Log("currSelectedObj.name1========" + LocalData.currSelectedObj.name);
                                if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
                                {
                                    if (UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf == false)
                                    {
                                        UIMgr.Ins.Open2DUI(UIType.UISetSpaceInfo, objectType1, LocalData.currSelectedObj);
                                    }
                                    else
                                    {
                                        UIMgr.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objectType1, LocalData.currSelectedObj);
                                    }
                                }
                                else
                                {
                                    UIMgr.Ins.Open2DUI(UIType.UISetSpaceInfo, objectType1, LocalData.currSelectedObj);
                                }
                            }
                        }
                        else
                        {
                            // Plain objects with only an ObjectCtrl use their own objectType for
                            // the panel.
                            objectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
                            if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
                            {
                                if (UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf == false)
                                {
                                    UIMgr.Ins.Open2DUI(UIType.UISetSpaceInfo, objectCtrl.objectType, LocalData.currSelectedObj);
                                }
                                else
                                {
                                    UIMgr.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objectCtrl.objectType, LocalData.currSelectedObj);
                                }
                            }
                            else
                            {
                                UIMgr.Ins.Open2DUI(UIType.UISetSpaceInfo, objectCtrl.objectType, LocalData.currSelectedObj);
                            }
                        }
                    }
                    // TextCtrl objects open the text panel with the fixed title "Object Text" and
                    // the object's describe text. This can happen alongside the space info panel
                    // if the object also has an ObjectCtrl or ArtCtrl.
                    if (LocalData.currSelectedObj.GetComponent<TextCtrl>() != null)
                    {
                        TextCtrl textCtrl = LocalData.currSelectedObj.GetComponent<TextCtrl>();
                        Transform parent = LocalData.currSelectedObj.transform.parent;
                        // With a previous selection, the text panel is only touched when the
                        // object changed. Reselecting the same text object leaves the panel as it
                        // is.
                        if (LocalData.lastSelectedObj != null)
                        {
                            if (LocalData.lastSelectedObj != LocalData.currSelectedObj)
                            {
                                if (UIMgr.Ins.GetUI<UISetObjTextContent>() != null)
                                {
                                    if (UIMgr.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf == false)
                                    {
                                        UIMgr.Ins.Open2DUI(UIType.UISetObjTextContent, "Object Text", textCtrl.describe, LocalData.currSelectedObj);
                                    }
                                    else
                                    {
                                        UIMgr.Ins.GetUI<UISetObjTextContent>().UpdateCurrSelectedObj("Object Text", textCtrl.describe, LocalData.currSelectedObj);
                                    }
                                }
                                else
                                {
                                    UIMgr.Ins.Open2DUI(UIType.UISetObjTextContent, "Object Text", textCtrl.describe, LocalData.currSelectedObj);
                                }
                            }
                        }
                        else
                        {
                            // With no previous selection, as after a cleared selection, the text
                            // panel is always opened or refreshed.
                            if (UIMgr.Ins.GetUI<UISetObjTextContent>() != null)
                            {
                                if (UIMgr.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf == false)
                                {
                                    UIMgr.Ins.Open2DUI(UIType.UISetObjTextContent, "Object Text", textCtrl.describe, LocalData.currSelectedObj);
                                }
                                else
                                {
                                    UIMgr.Ins.GetUI<UISetObjTextContent>().UpdateCurrSelectedObj("Object Text", textCtrl.describe, LocalData.currSelectedObj);
                                }
                            }
                            else
                            {
                                UIMgr.Ins.Open2DUI(UIType.UISetObjTextContent, "Object Text", textCtrl.describe, LocalData.currSelectedObj);
                            }
                        }
                    }
                    // ObjectCtrl objects of type Text get the same text panel handling as
                    // TextCtrl, filled from ObjectCtrl.describe.
                    if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null)
                    {
                        objectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
                        if (objectCtrl.objectType == ObjectType.Text)
                        {
                            if (LocalData.lastSelectedObj != null)
                            {
                                if (LocalData.lastSelectedObj != LocalData.currSelectedObj)
                                {
                                    if (UIMgr.Ins.GetUI<UISetObjTextContent>() != null)
                                    {
                                        if (UIMgr.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf == false)
                                        {
                                            UIMgr.Ins.Open2DUI(UIType.UISetObjTextContent, "Object Text", objectCtrl.describe, LocalData.currSelectedObj);
                                        }
                                        else
                                        {
                                            UIMgr.Ins.GetUI<UISetObjTextContent>().UpdateCurrSelectedObj("Object Text", objectCtrl.describe, LocalData.currSelectedObj);
                                        }
                                    }
                                    else
                                    {
                                        UIMgr.Ins.Open2DUI(UIType.UISetObjTextContent, "Object Text", objectCtrl.describe, LocalData.currSelectedObj);
                                    }
                                }
                            }
                            else
                            {
                                if (UIMgr.Ins.GetUI<UISetObjTextContent>() != null)
                                {
                                    if (UIMgr.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf == false)
                                    {
                                        UIMgr.Ins.Open2DUI(UIType.UISetObjTextContent, "Object Text", objectCtrl.describe, LocalData.currSelectedObj);
                                    }
                                    else
                                    {
                                        UIMgr.Ins.GetUI<UISetObjTextContent>().UpdateCurrSelectedObj("Object Text", objectCtrl.describe, LocalData.currSelectedObj);
                                    }
                                }
                                else
                                {
                                    UIMgr.Ins.Open2DUI(UIType.UISetObjTextContent, "Object Text", objectCtrl.describe, LocalData.currSelectedObj);
                                }
                            }
                        }
                    }
                }
                // Recorded for every selected object, including inactive or "AIGirl" ones. The
                // next run's comparisons use this value.
                LocalData.lastSelectedObj = LocalData.currSelectedObj;
            }
            else
            {
                // Selection cleared: the panels matching the kind of the object that was selected
                // are closed. Nothing is closed if no object had been recorded.
                if (LocalData.currSelectedObj != null)
                {
                    if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null || LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                    {
                        if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
                        {
                            if (UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                            {
                                UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                            }
                        }
                    }
                    if (LocalData.currSelectedObj.GetComponent<TextCtrl>() != null)
                    {
                        if (UIMgr.Ins.GetUI<UISetObjTextContent>() != null)
                        {
                            if (UIMgr.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                            {
                                UIMgr.Ins.Close(UIType.UISetObjTextContent);
                            }
                        }
                    }
                    if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null && LocalData.currSelectedObj.GetComponent<ObjectCtrl>().objectType == ObjectType.Text)
                    {
                        if (UIMgr.Ins.GetUI<UISetObjTextContent>() != null)
                        {
                            if (UIMgr.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                            {
                                UIMgr.Ins.Close(UIType.UISetObjTextContent);
                            }
                        }
                    }
                }
                // All three fields are reset, so the next selection is treated as a first one,
                // with lastSelectedObj null.
                LocalData.isClickObject = false;
                LocalData.currSelectedObj = null;
                LocalData.lastSelectedObj = null;
            }
        }
    }

    /// <summary>
    /// Completion handler for the space prefab load. A null asset returns at once, so no space,
    /// roots or player setup happen and the loading UI stays up.
    /// </summary>
    void LoadSpaceCompleteCallBack(UnityEngine.Object assetObj)
    {
        if (assetObj == null)
        {
            return;
        }
        if (assetObj != null)
        {
            Debugger.Log("assetOperaHandle.AssetObject.name：" + assetObj.name);
        }
        // The asset must be a GameObject prefab. The instance takes the asset's name, so
        // spaceObj.name equals the asset name and is later passed to SetSpaceTemplateInfo.
        spaceObj = UnityEngine.GameObject.Instantiate(assetObj as GameObject);
        spaceObj.name = assetObj.name;
        // Parented under this manager at local origin, so the space's world position is the
        // manager's position.
        spaceObj.transform.parent = this.transform;
        spaceObj.transform.localPosition = Vector3.zero;
        if (LocalData.isReEditSpace)
        {
            var newSpaceData = LocalData.currReEditNewSpaceData;
            // When re-editing, the saved scale is a string parsed with float.Parse. That uses the
            // invariant culture and throws on malformed text. For example, "1.5" gives a uniform
            // scale of (1.5, 1.5, 1.5).
            spaceObj.transform.localScale = Vector3.one * float.Parse(newSpaceData.scale, System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            spaceObj.transform.localScale = Vector3.one;
        }
        // The prefab root must carry a SpaceTemplate. It is used without a null check for the
        // foundation, setup and art boards.
        var spaceTemp = spaceObj.GetComponent<SpaceTemplate>();
        var foundation = spaceTemp.foundationObj;
        if (foundation != null)
        {
            // The foundation material is looked up by this fixed key in AssetMgr's shared asset
            // cache. The cached path applies it immediately; otherwise an asynchronous YooAssets
            // load applies it later.
            var baseMatName = "Sand (Beach)";
            var dictBaseMat = AssetMgr.Ins.assetObjsDict;
            Material baseMat = null;
            if (dictBaseMat.ContainsKey(baseMatName))
            {
                baseMat = dictBaseMat[baseMatName] as Material;
                // Renames the shared cached material to its key. Every user of that cache entry
                // sees the same Material object.
                baseMat.name = baseMatName;
                // Transparent bases keep their current material. Only the color of the renderer's
                // own material instance is changed, to white with alpha 30/255 ≈ 0.118.
                if (spaceTemp.isCanSetTransparentBase)
                {
                    Color baseColor = new Color(1, 1, 1, 30f / 255f);
                    foundation.GetComponent<MeshRenderer>().material.color = baseColor;
                }
                else
                {
                    foundation.GetComponent<MeshRenderer>().material = baseMat;
                }
            }
            else
            {
                //资源异步加载
                var assetOperaHandle = YooAssets.LoadAssetAsync<Material>(baseMatName);
                // Runs after this method has returned, so on this path the roots, template setup
                // and player placement below happen before the foundation material is set.
                assetOperaHandle.Completed += delegate (AssetHandle value)
                {
                    // The key may already be in the cache if another load finished first. Without
                    // this check Dictionary.Add would throw ArgumentException for the duplicate
                    // key.
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(baseMatName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(baseMatName, assetOperaHandle.AssetObject);
                    }
                    baseMat = value.AssetObject as Material;
                    baseMat.name = value.AssetObject.name;
                    if (spaceTemp.isCanSetTransparentBase)
                    {
                        Color baseColor = new Color(1, 1, 1, 30f / 255f);
                        foundation.GetComponent<MeshRenderer>().material.color = baseColor;
                    }
                    else
                    {
                        foundation.GetComponent<MeshRenderer>().material = baseMat;
                    }
                };
            }
        }

        // Six container roots are created under the space with identity local transforms. Saved
        // items placed in them with local values are therefore relative to the space and follow
        // its scale. Each load makes new roots and overwrites the LocalData references, and
        // IECreateSpaceAllObjs reads them, so they must exist before that coroutine starts.
        LocalData.drawBoardsRoot = new GameObject("DrawBoardsRoot");
        LocalData.drawBoardsRoot.transform.parent = spaceObj.transform;
        LocalData.drawBoardsRoot.transform.localPosition = Vector3.zero;
        LocalData.drawBoardsRoot.transform.localEulerAngles = Vector3.zero;
        LocalData.drawBoardsRoot.transform.localScale = Vector3.one;
        LocalData.picturesRoot = new GameObject("PicturesRoot");
        LocalData.picturesRoot.transform.parent = spaceObj.transform;
        LocalData.picturesRoot.transform.localPosition = Vector3.zero;
        LocalData.picturesRoot.transform.localEulerAngles = Vector3.zero;
        LocalData.picturesRoot.transform.localScale = Vector3.one;
        LocalData.spaceObjsRoot = new GameObject("ObjectsRoot");
        LocalData.spaceObjsRoot.transform.parent = spaceObj.transform;
        LocalData.spaceObjsRoot.transform.localPosition = Vector3.zero;
        LocalData.spaceObjsRoot.transform.localEulerAngles = Vector3.zero;
        LocalData.spaceObjsRoot.transform.localScale = Vector3.one;
        LocalData.spaceLightRoot = new GameObject("SpaceLightRoot");
        LocalData.spaceLightRoot.transform.parent = spaceObj.transform;
        LocalData.spaceLightRoot.transform.localPosition = Vector3.zero;
        LocalData.spaceLightRoot.transform.localEulerAngles = Vector3.zero;
        LocalData.spaceLightRoot.transform.localScale = Vector3.one;
        LocalData.customImgRoot = new GameObject("CustomImgRoot");
        LocalData.customImgRoot.transform.parent = spaceObj.transform;
        LocalData.customImgRoot.transform.localPosition = Vector3.zero;
        LocalData.customImgRoot.transform.localEulerAngles = Vector3.zero;
        LocalData.customImgRoot.transform.localScale = Vector3.one;
        // The AI manager root is kept in a local variable because it is passed to
        // SetSpaceTemplateInfo and also assigned to SpaceTemplate.AIManagerRootObj below.
        GameObject imanagerRootObj = new GameObject("AIManagerRoot");
        imanagerRootObj.transform.parent = spaceObj.transform;
        imanagerRootObj.transform.localPosition = Vector3.zero;
        imanagerRootObj.transform.localEulerAngles = Vector3.zero;
        imanagerRootObj.transform.localScale = Vector3.one;
        LocalData.AIManagerRoot = imanagerRootObj;

        Debugger.Log("LoadSpaceCompleteCallBack paceObj.name:" + spaceObj.name);
        Debugger.Log("LoadSpaceCompleteCallBack LocalData.currSpaceTemplateColorHtml:" + LocalData.currSpaceTemplateColorHtml);
        Debugger.Log("LoadSpaceCompleteCallBack LocalData.drawBoardsRoot:" + LocalData.drawBoardsRoot);
        Debugger.Log("LoadSpaceCompleteCallBack LocalData.picturesRoot:" + LocalData.picturesRoot);
        Debugger.Log("LoadSpaceCompleteCallBack LocalData.spaceObjsRoot:" + LocalData.spaceObjsRoot);
        Debugger.Log("LoadSpaceCompleteCallBack LocalData.spaceLightRoot:" + LocalData.spaceLightRoot);
        Debugger.Log("LoadSpaceCompleteCallBack LocalData.customImgRoot:" + LocalData.customImgRoot);
        Debugger.Log("LoadSpaceCompleteCallBack iManagerRootObj.gameObject.name:" + imanagerRootObj.gameObject.name);

        InitSpaceBaseMaterial();
        // This choice rests on currReEditNewSpaceData being non-null, not on
        // LocalData.isReEditSpace, which chose the scale above. For a new space, all six feature
        // flags are false, LocalData.currTemplateData is the template, and the saved data and
        // space id are null and "".
        if (LocalData.currReEditNewSpaceData == null)
        {
            spaceTemp.SetSpaceTemplateInfo(spaceObj.name, LocalData.currSpaceTemplateColorHtml, false, false, false, false, false, false, LocalData.drawBoardsRoot, LocalData.picturesRoot, LocalData.spaceObjsRoot, LocalData.spaceLightRoot, LocalData.customImgRoot, imanagerRootObj, LocalData.currTemplateData, null, "");
        }
        else
        {
            var reNewSpaceData = LocalData.currReEditNewSpaceData;
            // Re-edit: the color and the six support flags come from the saved detail. The detail,
            // the whole saved record and its spaceId are passed along with the roots.
            spaceTemp.SetSpaceTemplateInfo(spaceObj.name, reNewSpaceData.detail.spaceColorHtml,
                reNewSpaceData.detail.isSupportPlayMusic, reNewSpaceData.detail.isSupportRadioStation,
                reNewSpaceData.detail.isSupportVoiceConference, reNewSpaceData.detail.isSupportTips,
                reNewSpaceData.detail.isSupportDonation, reNewSpaceData.detail.isSupportTicket, LocalData.drawBoardsRoot,
                LocalData.picturesRoot, LocalData.spaceObjsRoot, LocalData.spaceLightRoot, LocalData.customImgRoot,
                imanagerRootObj, reNewSpaceData.detail, reNewSpaceData, reNewSpaceData.spaceId);
        }
        spaceTemp.ShowOrHideArtBoards(true);
        spaceTemp.AIManagerRootObj = imanagerRootObj;
        // Player setup runs only when a player exists. It enables camera control, makes the
        // Rigidbody non-kinematic, places the player one unit above the space origin, registers it
        // as the local player, ends the loading state and swaps the loading UI for the player info
        // UI.
        if (player != null)
        {
            LocalData.isCanCtrlUser = true;
            LocalData.isOtherInterac = false;
            Camera.main.GetComponent<CameraController>().enabled = true;
            Camera.main.GetComponent<FreeForm>().enabled = true;
            player.GetComponent<Rigidbody>().isKinematic = false;
            player.transform.position = spaceObj.transform.position + Vector3.up * 1;
            PlayerRolesMaster.Ins.localPlayer = player;
            LocalData.isLoading = false;
            LocalData.isStartDetectPlayerPos = true;
            UIMgr.Ins.Close(UIType.UILoading);
            UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo, null);
        }
        // Saved contents are rebuilt only on re-edit. The coroutine starts now but creates items
        // over later frames, so LocalData.isLoadObjFinished is still unset when this method
        // returns.
        if (LocalData.currReEditNewSpaceData != null)
        {
            var detailTemplateData = LocalData.currReEditNewSpaceData.detail;
            CreateSpaceAllObjs(spaceObj, detailTemplateData);
        }
    }

    /// <summary>
    /// Starts the rebuild coroutine on this component. Unity stops it if the component's object is
    /// disabled or destroyed before it finishes.
    /// </summary>
    void CreateSpaceAllObjs(GameObject space, TemplateData data)
    {
        Debugger.Log("SetSpaceObjInfo productPrice==============");
        StartCoroutine(IECreateSpaceAllObjs(space, data));
    }

    /// <summary>
    /// Rebuilds saved content one item per frame, in order: base props, images, videos, meeting
    /// rooms, radio stations, draw boards, then what the saves write (art, pictures, objects, 3D
    /// library, lights, AI roles, texts, e-books). isLoadObjFinished is set only after all of them. A null
    /// array in data throws when its Length is read.
    /// </summary>
    IEnumerator IECreateSpaceAllObjs(GameObject space, TemplateData data)
    {
        //创建基础道具
        var basePropParent = LocalData.spaceObjsRoot.transform;
        // Base props: a prop whose name has no entry in baseProductConfigInfos is skipped but
        // still costs one frame, because the yield is outside the if.
        for (int i = 0; i < data.basePropCarts.Length; i++)
        {
            BasePropCart item = data.basePropCarts[i];
            //如果没有购买则使用免费版
            var v3 = Vector3.zero;
            // These are out arguments, so StringToV3 always overwrites the initial zero, one and
            // zero values.
            DataTypeTran.StringToV3(item.localPosition, out v3);
            var v3scale = Vector3.one;
            DataTypeTran.StringToV3(item.localScale, out v3scale);
            var v3euler = Vector3.zero;
            DataTypeTran.StringToV3(item.localEulerAngle, out v3euler);
            Vector3 localPosition = v3;
            Vector3 localScale = v3scale;
            Vector3 localEulerAngles = v3euler;
            int index = ProductCtrl.Ins.baseProductConfigInfos.FindIndex(p => p.AssetBundleObjName == item.name);
            if (ProductCtrl.Ins.baseProductConfigInfos.FindIndex(p => p.AssetBundleObjName == item.name) != -1)
            {
                string address = ProductCtrl.Ins.baseProductConfigInfos[index].addr;
                // An empty addr is replaced by the free address and written back into the config
                // entry. Later lookups of the same prop then find the free address directly.
                if (string.IsNullOrEmpty(address))
                {
                    address = ProductCtrl.Ins.baseProductConfigInfos[index].addr = ProductCtrl.Ins.baseProductConfigInfos[index].free;
                }
                // The prop is created inside the load callback, so it is made whenever that
                // callback runs, not necessarily in this loop's frame. A null result or a
                // non-GameObject asset creates nothing.
                LoadingMgr.Ins().LoadResInResources(address, item.name, p =>
                {
                    if (p != null)
                    {
                        if (p is GameObject)
                        {
                            GameObject obj = (GameObject)p;
                            // Takes the first product config whose objectName contains the prop
                            // name as a substring. For example, a prop named "AB" matches a config
                            // named "ABC" if that entry comes first.
                            var objectProduct = LocalData.ins.productConfigs.productConfigs.Find(config => config.objectName.Contains(item.name));
                            ObjectFactory.Ins.CreateObject((int)ObjectType.ObjectProp, obj, basePropParent, localPosition, localScale, localEulerAngles, 0, objectProduct.productId, "space", item.name);
                        }
                    }
                });
            }
            // One item per frame spreads object creation over frames instead of building
            // everything in one frame.
            yield return new WaitForEndOfFrame();
        }
        //创建图片资产
        var imgAssetsParent = LocalData.picturesRoot.transform;
        // Images go under PicturesRoot with their saved width, height, name and link. They use
        // product id -1 and no prefab.
        for (int i = 0; i < data.imgDatas.Length; i++)
        {
            ImgData item = data.imgDatas[i];
            var v3 = Vector3.zero;
            DataTypeTran.StringToV3(item.localPosition, out v3);
            var v3scale = Vector3.one;
            DataTypeTran.StringToV3(item.localScale, out v3scale);
            var v3euler = Vector3.zero;
            DataTypeTran.StringToV3(item.localEulerAngle, out v3euler);
            Vector3 localPosition = v3;
            Vector3 localScale = v3scale;
            Vector3 localEulerAngles = v3euler;
            float w = item.width;
            float h = item.height;
            ObjectFactory.Ins.CreateObject((int)ObjectType.ImgAsset, null, imgAssetsParent, localPosition, localScale, localEulerAngles, 0, -1, "space", "", w, h, item.name, item.link);
            yield return new WaitForEndOfFrame();
        }
        //创建视频资产
        var videoAssetsParent = LocalData.picturesRoot.transform;
        // Videos share PicturesRoot with images and are created the same way, as VideoAsset.
        for (int i = 0; i < data.videoDatas.Length; i++)
        {
            VideoData item = data.videoDatas[i];
            var v3 = Vector3.zero;
            DataTypeTran.StringToV3(item.localPosition, out v3);
            var v3scale = Vector3.one;
            DataTypeTran.StringToV3(item.localScale, out v3scale);
            var v3euler = Vector3.zero;
            DataTypeTran.StringToV3(item.localEulerAngle, out v3euler);
            Vector3 localPosition = v3;
            Vector3 localScale = v3scale;
            Vector3 localEulerAngles = v3euler;
            float w = item.width;
            float h = item.height;
            ObjectFactory.Ins.CreateObject((int)ObjectType.VideoAsset, null, videoAssetsParent, localPosition, localScale, localEulerAngles, 0, -1, "space", "", w, h, item.name, item.link);
            yield return new WaitForEndOfFrame();
        }
        //创建视频会议室
        for (int i = 0; i < data.videoConferenceDatas.Length; i++)
        {
            var item = data.videoConferenceDatas[i];
            var v3 = Vector3.zero;
            DataTypeTran.StringToV3(item.localPosition, out v3);
            var v3scale = Vector3.one;
            DataTypeTran.StringToV3(item.localScale, out v3scale);
            var v3euler = Vector3.zero;
            DataTypeTran.StringToV3(item.localEulerAngle, out v3euler);
            Vector3 localPosition = v3;
            Vector3 localScale = v3scale;
            Vector3 localEulerAngles = v3euler;
            ObjectFactory.Ins.CreateObject((int)ObjectType.VideoMeeting, null, LocalData.spaceObjsRoot.transform, localPosition, localScale, localEulerAngles, 0, -1, "space", "zoom");
            yield return new WaitForEndOfFrame();
        }
        //创建电台
        for (int i = 0; i < data.radioStationDatas.Length; i++)
        {
            var item = data.radioStationDatas[i];
            var v3 = Vector3.zero;
            DataTypeTran.StringToV3(item.localPosition, out v3);
            var v3scale = Vector3.one;
            DataTypeTran.StringToV3(item.localScale, out v3scale);
            var v3euler = Vector3.zero;
            DataTypeTran.StringToV3(item.localEulerAngle, out v3euler);
            Vector3 localPosition = v3;
            Vector3 localScale = v3scale;
            Vector3 localEulerAngles = v3euler;
            ObjectFactory.Ins.CreateObject((int)ObjectType.RadioStation, null, LocalData.spaceObjsRoot.transform, localPosition, localScale, localEulerAngles, 0, -1, "space", "");
            yield return new WaitForEndOfFrame();
        }
        //创建画板
        var drawBoardParent = LocalData.drawBoardsRoot.transform;
        // Draw boards are created under DrawBoardsRoot in their editor form.
        for (int i = 0; i < data.drawBoardDatas.Length; i++)
        {
            var item = data.drawBoardDatas[i];
            var v3 = Vector3.zero;
            DataTypeTran.StringToV3(item.localPosition, out v3);
            var v3scale = Vector3.one;
            DataTypeTran.StringToV3(item.localScale, out v3scale);
            var v3euler = Vector3.zero;
            DataTypeTran.StringToV3(item.localEulerAngle, out v3euler);
            Vector3 localPosition = v3;
            Vector3 localScale = v3scale;
            Vector3 localEulerAngles = v3euler;
            ObjectFactory.Ins.CreateObject((int)ObjectType.DrawBoardsEditor, null, drawBoardParent, localPosition, localScale, localEulerAngles, 0, -1, "space", "");
            yield return new WaitForEndOfFrame();
        }
        //创建保存的艺术品、画框、物件、3D库、灯光、AI角色、文字和电子书（与地图上的空间相同，文字则回到它的文字板上）
        yield return MirrorPlayer.IECreateSpaceAllObjs(space, data, pictSpritesList, LocalData.isEnterSpace, SearchVideoSuccessedCallBack, spaceObj);
        // One more frame passes before the flag is set.
        yield return null;
        // Set only here, after every category above has been processed. A rebuild that stops or
        // throws part-way leaves it unset.
        LocalData.isLoadObjFinished = true;
    }

    /// <summary>
    /// Asset-handle callback that puts the loaded material on the foundation. Unlike the inline
    /// load above, it neither adds the material to AssetMgr's cache nor checks
    /// isCanSetTransparentBase, and it needs spaceObj to be set.
    /// </summary>
    void LoadAssetCompletedCallBack(AssetHandle AssetHandle)
    {
        Material baseMat = null;
        baseMat = AssetHandle.AssetObject as Material;
        baseMat.name = AssetHandle.AssetObject.name;
        var foundation = spaceObj.GetComponent<SpaceTemplate>().foundationObj;
        if (foundation != null)
        {
            foundation.GetComponent<MeshRenderer>().material = baseMat;
        }
    }

    /// <summary>
    /// Called with a video surface object whose parent must carry an ObjectCtrl. The parent's info
    /// UI is created first.
    /// </summary>
    void SearchVideoSuccessedCallBack(GameObject obj)
    {
        obj.transform.parent.GetComponent<ObjectCtrl>().CreateUIInfoObj();
        // The surface material's main texture is pointed at the VideoPlayer's output texture, so
        // played frames appear on the mesh.
        obj.GetComponent<MeshRenderer>().material.mainTexture = obj.GetComponent<UnityEngine.Video.VideoPlayer>().texture;
        // Playback starts only when LocalData.isEnterSpace is set. Otherwise the player is not
        // started here.
        if (LocalData.isEnterSpace)
        {
            obj.GetComponent<UnityEngine.Video.VideoPlayer>().Play();
        }
    }

    /// <summary>
    /// Starts IESaveSpaceData on this component with the same three arguments. The caller's
    /// callback is passed on unchanged, so its results arrive only after that coroutine runs.
    /// </summary>
    public void SaveSpaceData(List<MusicModel> musicModels, ResumeData resumeData, Action<string, TemplateData> HttpUploadSpaceDataCallBack)
    {
        StartCoroutine(IESaveSpaceData(musicModels, resumeData, HttpUploadSpaceDataCallBack));
    }
}
