/*
 * Loads YooAsset assets and scenes and caches loaded asset objects by name in assetObjsDict, which
 * the generic load, UI and particle paths check before starting a new load and fill after one.
 * Awake starts a coroutine that preloads a fixed list of names as GameObjects, and quitting the
 * application asks the package to unload all its assets. The UI loaders turn a UIType into an
 * asset name, instantiate the prefab, and then open the UIMgr panel chosen by the instance name.
 * The fields assetHandle, sceneHandle and assetObj hold only the most recent handle or instance,
 * so later calls overwrite them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using YooAsset;

namespace MS
{
    public class AssetMgr : Entity
    {
        /// <summary>
        /// Shared instance, resolved through the generic Singleton holder rather than kept in a
        /// field of this class.
        /// </summary>
        public static AssetMgr Ins => Singleton<AssetMgr>.Ins;
        /// <summary>
        /// Cache from requested name to loaded asset object. Every writer adds a key only when it
        /// is absent, so the first object stored for a name stays; nothing in this class removes
        /// entries, and UnloadAssets leaves them in place.
        /// </summary>
        public Dictionary<string, UnityEngine.Object> assetObjsDict = new Dictionary<string, UnityEngine.Object>();
        /// <summary>
        /// Latest handle started by IELoadAsset or LoadAssetAsync, the one ReleaseAsset releases.
        /// The UI loaders declare a local with the same name, so their loads never land here.
        /// </summary>
        [NonSerialized]
        public AssetHandle assetHandle;
        /// <summary>
        /// Set by IELoadSceneAsync to the handle of the scene it loads; nothing else in this class
        /// writes it.
        /// </summary>
        [NonSerialized]
        public SceneHandle sceneHandle;
        /// <summary>
        /// Latest UI instance created by IELoad2DUI or IELoad3DUI; their switch statements read its
        /// name right after it is set, with no yield in between.
        /// </summary>
        [NonSerialized]
        public GameObject assetObj;


        /// <summary>
        /// Names preloaded at Awake; each is both the YooAsset location passed to LoadAssetAsync
        /// and the key the result is cached under, so LoadParticle and LoadAsset take these names
        /// straight from the cache once the preload has reached them.
        /// </summary>
        string[] preloadAssetsName = new string[]{"TriggerDetection", "TreasureBoxItem", "CoinItem", "BalloonLoopPoppingMix"
        , "BalloonLoopShrinkOutMix","Floating_Particles", "Particle jiggly bubble boiling mobile", 
        "Particle jiggly bubble fizzy mobile","ConfettiFountain1","ConfettiFountain2","ConfettiFountain3"
        ,"ConfettiFountain4","ConfettiFountain5","ConfettiFountain6", "DropDetect"};

        /// <summary>
        /// The preload runs as a coroutine, so Awake returns at once and the cache fills over later
        /// frames; a request for one of these names that arrives before its preload finishes starts
        /// a separate load of the same asset.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            StartCoroutine(IEPreloadAssets<GameObject>());
        }
        protected override void OnApplicationQuit()
        {
            base.OnApplicationQuit();
            UnloadAssets();
        }

        /// <summary>
        /// Loads the names one after another, waiting for each handle before starting the next, so
        /// later names become available later. Handles are not stored, so nothing here releases
        /// them; only the asset object is kept. If another path cached a name first, the object
        /// loaded here is not stored.
        /// </summary>
        public IEnumerator IEPreloadAssets<T>() where T : UnityEngine.Object
        {
            if (preloadAssetsName.Length != 0)
            {
                for (int i = 0; i < preloadAssetsName.Length; i++)
                {
                    AssetHandle handle = YooAssets.LoadAssetAsync<T>(preloadAssetsName[i]);
                    // Yielding the handle suspends the coroutine until YooAsset finishes this
                    // load.
                    yield return handle;
                    if (!assetObjsDict.ContainsKey(preloadAssetsName[i]))
                    {
                        assetObjsDict.Add(preloadAssetsName[i], handle.AssetObject);
                    }
                }
            }
        }

        protected override void Update()
        {
            base.Update();

           
        }

        /// <summary>
        /// Acts only on the handle in the field, which is the latest from IELoadAsset or
        /// LoadAssetAsync; handles from the preload, UI and particle paths are untouched, and the
        /// field still holds the handle afterwards.
        /// </summary>
        public void ReleaseAsset()
        {
            if(assetHandle!=null)
            {
                assetHandle.Release();
            }
        }
        /// <summary>
        /// The unload is started and not awaited, so GC.Collect runs while it may still be in
        /// progress; the cache dictionary still references the asset objects afterwards.
        /// </summary>
        public void UnloadAssets()
        {
            YooAssets.GetPackage(LocalData.yooAssetPackageName).UnloadAllAssetsAsync();
            GC.Collect();
            Debugger.Log("资源释放");
        }

        /// <summary>
        /// Returns at once; the callback receives the object on a later frame. The coroutine is
        /// started with GameObject no matter which T the caller passes.
        /// </summary>
        public void LoadAsset<T>(string assetName,System.Action<UnityEngine.Object> LoadAssetCompletedCallBack=null) where T : UnityEngine.Object
        {
            Debugger.Log("LoadAsset assetName：" + assetName);
            StartCoroutine(IELoadAsset<GameObject>(assetName, LoadAssetCompletedCallBack));
        }
        /// <summary>
        /// Checks the cache first and hands the cached object to the callback; on a miss it loads
        /// through YooAsset, renames and caches the object, then calls back with it. The callback
        /// gets the object as UnityEngine.Object, not as T.
        /// </summary>
        private IEnumerator IELoadAsset<T>(string assetName, System.Action<UnityEngine.Object> LoadAssetCompletedCallBack=null) where T : UnityEngine.Object
        {
            // Yielding once here means the callback never runs inside the LoadAsset call, even on
            // a cache hit, so callers can finish their own setup first.
            yield return new WaitForSeconds(0);
            if (assetObjsDict.ContainsKey(assetName))
            {
                T o = assetObjsDict[assetName] as T;
                LoadAssetCompletedCallBack?.Invoke(assetObjsDict[assetName]);
                Debugger.Log($"asset=1{o.name}");

            }
            else
            {
                if (assetObjsDict.ContainsKey(assetName))
                {
                    Debugger.Log("assetName yes======" + assetName);
                }
                else
                {
                    Debugger.Log("assetName no======");
                }
                // The handle is kept in the field so ReleaseAsset can release it; a newer load
                // replaces it, so this load reads its own handle.
                AssetHandle handle = assetHandle = YooAssets.LoadAssetAsync<T>(assetName);
               
                yield return handle;

                T o = null;
                o = handle.AssetObject as T;
                Debugger.Log($"asset=2{o.name}");
                // The loaded asset object itself is renamed to the requested name, so the cached
                // entry and clones made from it carry that name.
                o.name = assetName;
                // If another load of the same name finished first, its object stays cached, but
                // this callback still receives the object from its own handle.
                if (!assetObjsDict.ContainsKey(assetName))
                {
                     assetObjsDict.Add(assetName, handle.AssetObject);
                }
                LoadAssetCompletedCallBack?.Invoke(handle.AssetObject);
            }

        }


        /// <summary>
        /// Single mode replaces the open scenes, and with suspendLoad false the new scene activates
        /// as soon as it is loaded. The handle is not kept, and the completion callback only writes
        /// a log line.
        /// </summary>
        public void LoadScene(string sceneName)
        {
            LoadSceneMode sceneMode = LoadSceneMode.Single;
            LocalPhysicsMode localPhysicsMode = LocalPhysicsMode.None;
            bool suspendLoad = false;
            YooAssets.LoadSceneAsync(sceneName, sceneMode, localPhysicsMode, suspendLoad).Completed += (value) =>
            {
                Debugger.Log("加载场景成功");
            };
        }

        /// <summary>
        /// Returns at once; the panel opens on a later frame. args reach only the panels whose case
        /// passes them on.
        /// </summary>
        public void Load2DUI(UIType uIType,object[] args=null)
        {
            StartCoroutine(IELoad2DUI(uIType, args));
        }
       /// <summary>
       /// The enum value's name is the asset name: a UIType value named UIMain loads the UIMain
       /// asset, the instance ends up named UIMain, and the switch opens UIMain. The instance is
       /// created without a parent.
       /// </summary>
       IEnumerator IELoad2DUI(UIType uIType, object[] args)
        {
            yield return new WaitForSeconds(0);
            string assetName = uIType.ToString();

            Debugger.Log("Load 2D UI:" + assetName);
            if (assetObjsDict.ContainsKey(assetName))
            {    
                // Unity names a clone after the original with (Clone) appended; setting the name
                // to the key removes that suffix so the switch below can match it.
                assetObj = GameObject.Instantiate(assetObjsDict[assetName] as GameObject);
                assetObj.name = assetName;
            }
            else
            {
                // This local hides the field of the same name, so the UI load leaves the field,
                // and what ReleaseAsset releases, unchanged.
                AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);

                yield return assetHandle;
                if (!assetObjsDict.ContainsKey(assetName))
                    assetObjsDict.Add(assetName, assetHandle.AssetObject);
                assetObj = GameObject.Instantiate(assetHandle.AssetObject as GameObject);
                // On a miss the instance takes the loaded asset's own name, so a panel opens only
                // if that name equals one of the case labels.
                assetObj.name = assetHandle.AssetObject.name;
            }

            // Each case opens the panel class of the same name through UIMgr; cases that take args
            // pass them on, and the others drop them. A name with no case opens nothing, while the
            // instance created above stays in the scene.
            switch (assetObj.name)
            {
                case "UIMain":
                   SingletonMono<UIMgr>.Ins.Open<UIMain>();
                    break;
                case "UIGame":
                    SingletonMono<UIMgr>.Ins.Open<UIGame>();
                    break;
                case "UILogin":
                    SingletonMono<UIMgr>.Ins.Open<UILogin>();
                    break;
                case "UIStaticTip2D":
                    SingletonMono<UIMgr>.Ins.Open<UIStaticTip2D>(args);
                    break;
                case "UIEnterWaterArea":
                    SingletonMono<UIMgr>.Ins.Open<UIEnterWaterArea>();
                    break;
                case "UITeleportTreaHunt":
                    SingletonMono<UIMgr>.Ins.Open<UITeleportTreaHunt>();
                    break;
                case "UILeaveWaterArea":
                    SingletonMono<UIMgr>.Ins.Open<UILeaveWaterArea>();
                    break;
                case "UITreaHuntHint":
                    SingletonMono<UIMgr>.Ins.Open<UITreaHuntHint>();
                    break;
                case "UIAnimTip2D":
                    SingletonMono<UIMgr>.Ins.Open<UIAnimTip2D>(args);
                    break;
                case "UIAnswerQuestion":
                    SingletonMono<UIMgr>.Ins.Open<UIAnswerQuestion>();
                    break;
                case "UISelectCar":
                    SingletonMono<UIMgr>.Ins.Open<UISelectCar>();
                    break;
                case "UISelectTool":
                    SingletonMono<UIMgr>.Ins.Open< UISelectTool>();
                    break;
                case "UITestPop":
                    SingletonMono<UIMgr>.Ins.Open<UITestPop>();
                    break;
                case "UILoading":
                    SingletonMono<UIMgr>.Ins.Open<UILoading>(args);
                    break;
                case "UISettings":
                    SingletonMono<UIMgr>.Ins.Open<UISettings>();
                    break;
                case "UINotLogin":
                    SingletonMono<UIMgr>.Ins.Open<UINotLogin>();
                    break;
                case "UIPlayerInfo":
                    SingletonMono<UIMgr>.Ins.Open<UIPlayerInfo>();
                    break;
                case "UIOperaGuidance":
                    SingletonMono<UIMgr>.Ins.Open<UIOperaGuidance>();
                    break;
                case "UIJoinTreaHuntGame":
                    SingletonMono<UIMgr>.Ins.Open<UIJoinTreaHuntGame>(args);
                    break;
                case "UIChat":
                    SingletonMono<UIMgr>.Ins.Open<UIChat>();
                    break;
                case "UIMap":
                    SingletonMono<UIMgr>.Ins.Open<UIMap>();
                    break;
                case "UIGameInstruct":
                    SingletonMono<UIMgr>.Ins.Open<UIGameInstruct>();
                    break;
                case "UIQuitGame":
                    SingletonMono<UIMgr>.Ins.Open<UIQuitGame>(args);
                    break;
                case "UIRefreshHint":
                    SingletonMono<UIMgr>.Ins.Open<UIRefreshHint>(args);
                    break;
                case "UIRaycastMask":
                    SingletonMono<UIMgr>.Ins.Open<UIRaycastMask>();
                    break;
                case "UIDirectTip":
                    SingletonMono<UIMgr>.Ins.Open<UIDirectTip>(args);
                    break;   
                case "UINoUseFlyMode":
                    SingletonMono<UIMgr>.Ins.Open<UINoUseFlyMode>();
                    break;
                case "UINewYorkTreaHunt":
                    SingletonMono<UIMgr>.Ins.Open<UINewYorkTreaHunt>();
                    break;          
                case "UISelectDifficulty":
                    SingletonMono<UIMgr>.Ins.Open<UISelectDifficulty>();
                    break;
                case "UICreateNewSpace":
                    SingletonMono<UIMgr>.Ins.Open<UICreateNewSpace>();
                    break;           
                case "UIEditorSpace":
                    SingletonMono<UIMgr>.Ins.Open<UIEditorSpace>();
                    break;
                case "UIObjectModule":
                    SingletonMono<UIMgr>.Ins.Open<UIObjectModule>(args);
                    break;
                case "UISetSpaceInfo":               
                    SingletonMono<UIMgr>.Ins.Open<UISetSpaceInfo>(args);
                    break;
                case "UILeaveEditedSpace":           
                    SingletonMono<UIMgr>.Ins.Open<UILeaveEditedSpace>();
                    break;
                case "UIUndeployedSpace":
                    SingletonMono<UIMgr>.Ins.Open<UIUndeployedSpace>();
                    break;
                case "UIMySpaces":
                    SingletonMono<UIMgr>.Ins.Open<UIMySpaces>();
                    break;
                case "UISetSpaceGoData":
                    SingletonMono<UIMgr>.Ins.Open<UISetSpaceGoData>(args);
                    break;
                case "UISetExtraFunction":
                    SingletonMono<UIMgr>.Ins.Open<UISetExtraFunction>();
                    break;
                case "UIPlayMusic":
                    SingletonMono<UIMgr>.Ins.Open<UIPlayMusic>();
                    break;
                case "UIAddMusic":
                    SingletonMono<UIMgr>.Ins.Open<UIAddMusic>();
                    break;
                case "UIVoiceConference":
                    SingletonMono<UIMgr>.Ins.Open<UIVoiceConference>(args);
                    break;
                case "UIPlaySpaceMusic":
                    SingletonMono<UIMgr>.Ins.Open<UIPlaySpaceMusic>(args);
                    break;
                case "UISearchSpace":
                    SingletonMono<UIMgr>.Ins.Open<UISearchSpace>();
                    break;
                case "UIPlayDanceAnim":
                    SingletonMono<UIMgr>.Ins.Open<UIPlayDanceAnim>();
                    break;
                case "UIDisconnect":
                    SingletonMono<UIMgr>.Ins.Open<UIDisconnect>();
                    break;
                case "UITakePhotos":
                    SingletonMono<UIMgr>.Ins.Open<UITakePhotos>();
                    break;
                case "UIOperateWaitHint":
                    SingletonMono<UIMgr>.Ins.Open<UIOperateWaitHint>(args);
                    break;
                case "UIElevatorControl":
                    SingletonMono<UIMgr>.Ins.Open<UIElevatorControl>();
                    break;
                case "UILottery":
                    SingletonMono<UIMgr>.Ins.Open<UILottery>();
                    break;
                case "UIAddCustomImg":
                    SingletonMono<UIMgr>.Ins.Open<UIAddCustomImg>();
                    break;
                case "UIRadioStationControl":
                    SingletonMono<UIMgr>.Ins.Open<UIRadioStationControl>();
                    break;
                case "UISetPictDescribeAndUrl":
                    SingletonMono<UIMgr>.Ins.Open<UISetPictDescribeAndUrl>();
                    break;
                case "UIUrlRiskWarning":
                    SingletonMono<UIMgr>.Ins.Open<UIUrlRiskWarning>(args);
                    break;
                case "UIPlaySpaceRadio":
                    SingletonMono<UIMgr>.Ins.Open<UIPlaySpaceRadio>(args);
                    break;
                case "UIShowPictDescribeAndUrl":
                    SingletonMono<UIMgr>.Ins.Open<UIShowPictDescribeAndUrl>(args);
                    break;
                case "UISaveCustomImg":
                    SingletonMono<UIMgr>.Ins.Open<UISaveCustomImg>();
                    break;
                case "UIOpenAI":
                    SingletonMono<UIMgr>.Ins.Open<UIOpenAI>();
                    break;
                case "UISearchYoutubeVideoByUrl":
                    SingletonMono<UIMgr>.Ins.Open<UISearchYoutubeVideoByUrl>();
                    break;
                case "UIPlayMedia":
                    SingletonMono<UIMgr>.Ins.Open<UIPlayMedia>(args);
                    break;
                case "UIAIAgentInput":
                    SingletonMono<UIMgr>.Ins.Open<UIAIAgentInput>();
                    break;
                case "UISetObjTextContent":
                    SingletonMono<UIMgr>.Ins.Open<UISetObjTextContent>(args);
                    break;
                 case "UploadModel3DPanel_Stuff_Furniture":
                    SingletonMono<UIMgr>.Ins.Open<UploadModel3DPanel_Stuff_Furniture>(args);
                    break;
                case "UIMobileInputController":
                    SingletonMono<UIMgr>.Ins.Open<UIMobileInputController>();
                    break;
                case "UIOperateWaitHintWithProgress":
                    SingletonMono<UIMgr>.Ins.Open<UIOperateWaitHintWithProgress>(args);
                    break;
                case "ModelViewPanel":
                    SingletonMono<UIMgr>.Ins.Open<ModelViewPanel>(args);
                    break;
                case "UISelectVehicle":
                    SingletonMono<UIMgr>.Ins.Open<UISelectVehicle>(args);
                    break;
                case "UIShoppingCart":
                    SingletonMono<UIMgr>.Ins.Open<UIShoppingCart>(args);
                    break;
                case "UploadABPanel":
                    SingletonMono<UIMgr>.Ins.Open<UploadABPanel>(args);
                    break;
                case "UIMyObjectsInWorld":
                    SingletonMono<UIMgr>.Ins.Open<UIMyObjectsInWorld>(args);
                    break;
                case "UIJoinOrCreateGame":
                    SingletonMono<UIMgr>.Ins.Open<UIJoinOrCreateGame>();
                    break;
                case "UIPlayGame":
                    SingletonMono<UIMgr>.Ins.Open<UIPlayGame>(args);
                    break;
                case "UIWarjetController":
                    SingletonMono<UIMgr>.Ins.Open<UIWarjetController>();
                    break;
                case "UISelectCamp":
                    SingletonMono<UIMgr>.Ins.Open<UISelectCamp>();
                    break;
                case "TreatureTipPanel":
                    SingletonMono<UIMgr>.Ins.Open<TreatureTipPanel>(args);
                    break;
                case "TreasureListPanel":
                    SingletonMono<UIMgr>.Ins.Open<TreasureListPanel>(args);
                    break;
                case "UIBattleRanking":
                    SingletonMono<UIMgr>.Ins.Open<UIBattleRanking>();
                    break;
                case "UIContinueOrQuitOnlineBattle":
                    SingletonMono<UIMgr>.Ins.Open<UIContinueOrQuitOnlineBattle>();
                    break;
                case "UISpaceMessageBoard":
                    SingletonMono<UIMgr>.Ins.Open<UISpaceMessageBoard>(args);
                    break;
                case "UITipsAndDonation":
                    SingletonMono<UIMgr>.Ins.Open<UITipsAndDonation>();
                    break;
                case "UIDonation":
                    SingletonMono<UIMgr>.Ins.Open<UIDonation>();
                    break;
                case "UIShippingRecord":
                    SingletonMono<UIMgr>.Ins.Open<UIShippingRecord>();
                    break;
                case "UITicket":
                    SingletonMono<UIMgr>.Ins.Open<UITicket>();
                    break;
                case "UISpaceOfProduct":
                    SingletonMono<UIMgr>.Ins.Open<UISpaceOfProduct>();
                    break;
                case "UITicketPayInfo":
                    SingletonMono<UIMgr>.Ins.Open<UITicketPayInfo>(args);
                    break;
                case "AddModelToShoppingCart":
                    SingletonMono<UIMgr>.Ins.Open<AddModelToShoppingCart>(args);
                    break;
                case "UIHelicopterController":
                    SingletonMono<UIMgr>.Ins.Open<UIHelicopterController>();
                    break;
                case "UICarController":
                    SingletonMono<UIMgr>.Ins.Open<UICarController>();
                    break;
                case "UIRoulette":
                    SingletonMono<UIMgr>.Ins.Open<UIRoulette>();
                    break;
                case "UIRouletteCarryChips":
                    SingletonMono<UIMgr>.Ins.Open<UIRouletteCarryChips>();
                    break;
                case "UIContinueOrQuitOfflineBattle":
                    SingletonMono<UIMgr>.Ins.Open<UIContinueOrQuitOfflineBattle>();
                    break;
                case "UICarryChips":
                    SingletonMono<UIMgr>.Ins.Open<UICarryChips>();
                    break;
                case "UICopySpace":
                    SingletonMono<UIMgr>.Ins.Open<UICopySpace>(args);
                    break;
                case "UIMissionFailed":
                    SingletonMono<UIMgr>.Ins.Open<UIMissionFailed>();
                    break;
                case "UploadEBookPanel":
                    SingletonMono<UIMgr>.Ins.Open<UploadEBookPanel>(args);
                    break;
                case "UploadPhotoBooth":
                    SingletonMono<UIMgr>.Ins.Open<UploadPhotoBooth>(args);
                    break;
                case "UIEBookControl":
                    SingletonMono<UIMgr>.Ins.Open<UIEBookControl>(args);
                    break;
                case "UISaveEditMap":
                    SingletonMono<UIMgr>.Ins.Open<UISaveEditMap>();
                    break;
                case "UIPhotoBoothDescribe":
                    SingletonMono<UIMgr>.Ins.Open<UIPhotoBoothDescribe>(args);
                    break;
                case "UISpaceResume":
                    SingletonMono<UIMgr>.Ins.Open<UISpaceResume>(args);
                    break;
                case "UISpaceUrl":
                    SingletonMono<UIMgr>.Ins.Open<UISpaceUrl>(args);
                    break;
                case "UIPlayChatMediaMessage":
                    SingletonMono<UIMgr>.Ins.Open<UIPlayChatMediaMessage>(args);
                    break;
            }
        }

        /// <summary>
        /// Like Load2DUI, but pos is carried along as well and used only for UIStaticTip3D.
        /// </summary>
        public void Load3DUI(UIType uIType,Vector3 pos,object[] args=null)
        {
            StartCoroutine(IELoad3DUI(uIType, pos, args));
        }
        /// <summary>
        /// Same cache-then-load and rename steps as IELoad2DUI; the switch handles two names, and
        /// for any other name the instance is created but no panel opens.
        /// </summary>
        IEnumerator IELoad3DUI(UIType uIType,Vector3 pos, object[] args)
        {
            yield return new WaitForSeconds(0);
            string assetName = uIType.ToString();
            if (assetObjsDict.ContainsKey(assetName))
            {
                Debugger.Log("加载3DUI资源" + assetObjsDict[assetName].name);
                assetObj = GameObject.Instantiate(assetObjsDict[assetName] as GameObject);
                assetObj.name = assetName;
            }
            else
            {
                AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);

                yield return assetHandle;
                if (!assetObjsDict.ContainsKey(assetName))
                    assetObjsDict.Add(assetName, assetHandle.AssetObject);
                assetObj = GameObject.Instantiate(assetHandle.AssetObject as GameObject);
                assetObj.name = assetHandle.AssetObject.name;
            }

            switch (assetObj.name)
            {
                case "UIStaticTip3D":
                    // SetStartInfo runs after Open returns, giving the returned panel the world
                    // position and args passed to Load3DUI.
                    UIStaticTip3D tipObj = SingletonMono<UIMgr>.Ins.Open<UIStaticTip3D>();
                    tipObj.SetStartInfo(pos, args, null);
                    break;        
                case "UIContainer3D":
                    SingletonMono<UIMgr>.Ins.Open<UIContainer3D>();
                    break;
            }
        }

        /// <summary>
        /// Unlike LoadScene, this sets suspendLoad to true and keeps the handle in sceneHandle; the
        /// coroutine yields on that handle before logging the scene's name.
        /// </summary>
        public IEnumerator IELoadSceneAsync(string bundleName)
        {
            string assetBundleName = bundleName;

            LoadSceneMode sceneMode = LoadSceneMode.Single;
            LocalPhysicsMode localPhysicsMode = LocalPhysicsMode.None;
            bool suspendLoad = true;
            sceneHandle = YooAssets.LoadSceneAsync(assetBundleName, sceneMode, localPhysicsMode, suspendLoad);

            yield return sceneHandle;
            Debugger.Log("Scene name is " + sceneHandle.SceneObject.name);
        }

        /// <summary>
        /// The load is waited for before returning, so the returned value is the loaded asset.
        /// </summary>
        public T LoadAssetAsync<T>(string bundleName) where T : UnityEngine.Object
        {
            T res = null;
            // Stored in the field so ReleaseAsset releases this handle; a later IELoadAsset or
            // LoadAssetAsync call replaces it.
            assetHandle = YooAssets.LoadAssetAsync<T>(bundleName);

            // The Completed callback assigns res too, but the read after the wait sets it
            // directly, so the result does not depend on when the callback runs.
            assetHandle.Completed += value =>
            {
                res = value.AssetObject as T;               
            };
            // Blocks the calling thread until the load finishes, which is what lets this method
            // return the asset itself instead of a handle.
            assetHandle.WaitForAsyncComplete();
            res = assetHandle.AssetObject as T;
            return res;
        }

       /// <summary>
       /// Yields once with the object in the assetHandle field cast to T, that is, whatever the
       /// latest IELoadAsset or LoadAssetAsync loaded; bundleName is not read, and the field must
       /// be set before iteration.
       /// </summary>
       IEnumerator<T> IELoadAssetAsync<T>(string bundleName) where T : UnityEngine.Object
        {
            yield return assetHandle.AssetObject as T;           
        }

        /// <summary>
        /// A cached name is instantiated and placed right away; otherwise the asset is loaded and
        /// the same placement runs in the Completed callback, so the method returns before the
        /// instance exists. The handle for that load is not kept.
        /// </summary>
        public void LoadParticle(string particleName, Transform parent, Vector3 pos, Vector3 scale, bool isNeedDelayDestroy = false, float delayTime = 0)
        {

                if (assetObjsDict.ContainsKey(particleName))
                {
                    GameObject particleObj = GameObject.Instantiate(assetObjsDict[particleName] as GameObject);
                    particleObj.name = particleName;
                    // Position is set in world space before parenting, and assigning
                    // transform.parent keeps the world position: with pos (0, 1, 0) and an
                    // unrotated, unscaled parent at (5, 0, 0), the instance stays at (0, 1, 0)
                    // with local position (-5, 1, 0).
                    particleObj.transform.position = pos;
                    if (parent != null)

                        particleObj.transform.parent = parent.transform;

                    // Scale is set after parenting, so it is relative to the new parent's scale.
                    particleObj.transform.localScale = scale;
                    if (isNeedDelayDestroy)
                    {
                        // With delayTime 0 the object is destroyed at the end of the current frame
                        // rather than immediately.
                        UnityEngine.Object.Destroy(particleObj, delayTime);
                    }
                }
                else
                {
                 
                    YooAssets.LoadAssetAsync<GameObject>(particleName).Completed += value =>
                    {
                        // The callback checks the cache again because another load of this name
                        // can have finished while this one ran.
                        if (!assetObjsDict.ContainsKey(particleName))
                            assetObjsDict.Add(particleName, value.AssetObject);
                        // InstantiateSync clones the handle's asset, and the steps below repeat
                        // the cached path's placement.
                        GameObject particleObj = value.InstantiateSync();
                        particleObj.name = particleName;
                        particleObj.transform.position = pos;
                        if (parent != null)

                            particleObj.transform.parent = parent.transform;

                        particleObj.transform.localScale = scale;
                        if (isNeedDelayDestroy)
                        {
                            UnityEngine.Object.Destroy(particleObj, delayTime);
                        }
                    };
                }
            
        }
    }
}
