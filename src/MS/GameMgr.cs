/*
 * Holds shared game state: avatars by skin name, the emoji table, asset bundles and pending
 * downloads, whose finished callbacks Update runs each frame. Awake fills the emoji table and
 * starts loading question data. Start sends a server from the Login scene straight to a map scene
 * and shows the login UI on a client. In the map scenes, once the local player has loaded, Update
 * toggles detect cubes by distance every 5 seconds, flags nearby-content updates after movement
 * every 2 seconds and opens media on a double-click, as it also does in the editor scene. A
 * networked command builds player UI screens at markers in the current space.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AYellowpaper.SerializedCollections;
using CesiumForUnity;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Dorsalin;
using Mirror;
using Newtonsoft.Json;
using Photon.Pun;
using TriLibCore.Interfaces;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using YooAsset;

namespace MS
{
    public class GameMgr : NetworkBehaviour
    {
        /// <summary>
        /// Skin names that SetPlayerSkinName treats as female; any other name sets isFemale to
        /// false.
        /// </summary>
        [NonSerialized]
        public string[] femaleSkinNames = new string[] { "DefaultAvatar_Female", "AthleticGirl_Female" };
        [NonSerialized]
        public string[] maleSkinNames = new string[] { "DefaultAvatar_Male", "ManInT-Shirt_Male" };
        /// <summary>
        /// Keyed by skin name. GetPlayerAvatar indexes it directly, so every non-empty skin name
        /// looked up must be present here.
        /// </summary>
        public SerializedDictionary<string, Avatar> playerAvatarsDict = new SerializedDictionary<string, Avatar>();
        public SerializedDictionary<string, Sprite> playerIconSpritesDict = new SerializedDictionary<string, Sprite>();
        public string currSkinName;

        public float distance = 10000;

        /// <summary>
        /// Resolves through Singleton&lt;GameMgr&gt;.Ins on each access.
        /// </summary>
        public static GameMgr Ins => Singleton<GameMgr>.Ins;
        
        public SerializedDictionary<string, GameObject> threeDLibraryObjsInWorldDict = new SerializedDictionary<string, GameObject>();
        public SerializedDictionary<string, GameObject> photoBoothObjsInWorldDict = new SerializedDictionary<string, GameObject>();
        public SerializedDictionary<string, GameObject> objsInWorldDict = new SerializedDictionary<string, GameObject>(); //需要加载的游戏物体字典
        public SerializedDictionary<string, GameObject> ABObjLikesAndViewsObjsDict = new SerializedDictionary<string, GameObject>(); //需要加载的游戏物体字典
        public Dictionary<string, SingleObjectInWorld> currAroundObjsDataDict = new Dictionary<string, SingleObjectInWorld>(); //当前需要下载的物体数据列表
        public Dictionary<string, NewSpaceData> currAroundSpacesDataDict = new Dictionary<string, NewSpaceData>(); //当前需要下载的空间数据列表

        public List<string> currArounObjsIdList = new List<string>(); //当前需要下载的物体信息列表

        /// <summary>
        /// Update walks both lists the same way every 5 seconds, so which list a cube is in does
        /// not change how it is shown or hidden.
        /// </summary>
        public List<GameObject> undeployedCamViewDetectCubesList = new List<GameObject>(); //未部署在世界地图的camViewDetectCube
        public List<GameObject> deployedCamViewDetectCubesList = new List<GameObject>(); //部署在世界地图的camViewDetectCube
        
        
        public SerializedDictionary<string, List<GameObject>> ABPoints_LoadEfectsDict = new SerializedDictionary<string, List<GameObject>>();//保存所有的以Point命名的LoadEffect，当一个AB完全加载出来后，销毁所有对应的loadEffect
        private float currDetectDistanceTime;//检测摄像机视景的时间间隔
        private float maxDetectDistanceTime = 5f;//每5秒检测一次相机与camViewDetectCube的距离

        //为了聊天表情使用
        public List<Sprite> emojiSpritesList = new List<Sprite>();//表情图片列表
        public SerializedDictionary<string, string> emojiConfigDict = new SerializedDictionary<string, string>();//表情配置字典

        public SerializedDictionary<string, AssetBundle> assetBundlesDict = new SerializedDictionary<string, AssetBundle>();//保存游戏空间物体AB资源包的字典

        /// <summary>
        /// Update runs the callback of each entry whose state is End and then removes it; entries
        /// in End without a callback stay in the dictionary.
        /// </summary>
        public SerializedDictionary<string, DownloadFile> loadingFilesDict = new SerializedDictionary<string, DownloadFile>(); //当前正在加载的图片或者视频列表
        public SerializedDictionary<string, GameObject> artObjsDict = new SerializedDictionary<string, GameObject>(); //大世界里已创建的艺术品物体（按艺术品 id）
        public int cacheDayCount = 7; //下载的贴图缓存有效天数，过期后重新下载
        public int lastSkinIndex; //最近一次换的皮肤序号
        public int newPlayerIndex; //新玩家的皮肤序号
        /// <summary>
        /// SetPlayerSkinName writes isFemale on this object.
        /// </summary>
        public PlayerAvatarData playerAvatarDataFromServer = new PlayerAvatarData(); //服务器返回的玩家形象数据

        /// <summary>
        /// Filled lazily by Update from PlayerRolesMaster.Ins.localPlayer in the map scenes;
        /// CreatePlayerUIScreen does nothing while this or mirrorPlayer is null.
        /// </summary>
        public Transform player;
        public MirrorPlayer mirrorPlayer;
        public string id;

        private string currSceneName;

        public Vector3 currPlayerPos = Vector3.zero;//当前玩家的位置
        /// <summary>
        /// Vector3.zero here means no sample has been taken yet, so the next movement check always
        /// asks for an update of nearby spaces and objects.
        /// </summary>
        public Vector3 lastPlayerPos = Vector3.zero;//上一时刻玩家的位置
        private float maxPlayerMoveDistance = 5f; //玩家移动超过5米则需要重新检测附近的游戏空间物体
        private float currDetectMoveTimeInterval;//检测玩家移动的时间间隔
        private float maxDetectMoveTimeInterval = 2.0f;//检测玩家移动的时间间隔最大值时间


        /// <summary>
        /// Set from Time.realtimeSinceStartup on every left click, so it is unaffected by
        /// Time.timeScale.
        /// </summary>
        private double lastClickTime;//双击物体打开的时间

        
        private bool isCanDoubleClick = true;
        /// <summary>
        /// A second left click less than this many seconds after the previous one counts as a
        /// double-click; for example clicks at 10.00 and 10.15 open media, 10.00 and 10.25 do not.
        /// </summary>
        private float timeInterval = 0.2f;//判断双击的时间阈值

        /// <summary>
        /// Starts the coroutine that loads question data and fills emojiConfigDict synchronously
        /// from the Resources text asset.
        /// </summary>
        void Awake()
        {
            GetAnswQuestInfo();
            
            GetEmojiConfigInfo();
        }

        /// <summary>
        /// Only the Login scene acts here: a server skips the login UI and loads a map scene at
        /// once, choosing PlayerMapsMapBox when GameStart.isMapbox is set; a client opens the login
        /// window instead.
        /// </summary>
        void Start()
        {
            currSceneName = SceneMgr.Ins.GetCurrSceneName();
            
            if (currSceneName.Equals("Login"))
            {
                if (LocalData.isServer)
                {
                    if (GameStart.isMapbox)
                    {
                        SceneManager.LoadScene("PlayerMapsMapBox");
                    }
                    else
                    {
                        SceneManager.LoadScene("PlayerMaps");
                    }
                }
                else
                {
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILogin); 
                }
            }
        }

        void OnDestroy()
        {
            // Unload(false) frees each bundle but leaves assets already loaded from it alive in
            // the scene.
            if (assetBundlesDict.Count > 0)
            {
                foreach (var kv in assetBundlesDict)
                {
                    kv.Value.Unload(false);    
                }
            }
        }
        
        
        /// <summary>
        /// Reads the emoji TextAsset as tab-separated rows, skipping the first row as a header.
        /// Each non-empty row needs at least two columns, since temp[1] is read. Braces are
        /// stripped from the key, so a row "{smile}\tA" is stored under "smile". When two rows give
        /// the same key, the first one wins.
        /// </summary>
        public void GetEmojiConfigInfo()
        {
            string[] s = Resources.Load<TextAsset>("emoji").text.Split('\n');//num char string
            for (int i = 1; i < s.Length; i++)
            {
                if (!string.IsNullOrEmpty(s[i]))
                {
                    string[] temp = s[i].Split('\t');
                    
                    string key = temp[0];
                    string value = temp[1];
                    
                    if (key.Contains("{"))
                    {
                        key = key.Replace("{", "");
                    }
                    if (key.Contains("}"))
                    {
                        key = key.Replace("}", "");
                    }
                    
                    if (!emojiConfigDict.ContainsKey(key))
                    {
                        emojiConfigDict.Add(key, temp[1]);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only the part before the first semicolon, so "AthleticGirl_Female;x" stores
        /// "AthleticGirl_Female" and sets isFemale to true; a name outside femaleSkinNames sets it
        /// to false.
        /// </summary>
        public void SetPlayerSkinName(string skinName)
        {
            if (skinName.Contains(";"))
            {
                skinName = skinName.Split(";")[0];
            }
            currSkinName = skinName;
            playerAvatarDataFromServer.isFemale = femaleSkinNames.Contains(skinName);
        }
        
        /// <summary>
        /// Trims at the first semicolon like SetPlayerSkinName and returns null for an empty name.
        /// A non-empty name must be a key of playerAvatarsDict, since the indexer throws
        /// KeyNotFoundException otherwise; a null skinName throws at the Contains call.
        /// </summary>
        public Avatar GetPlayerAvatar(string skinName)
        {
            if (skinName.Contains(";"))
            {
                skinName = skinName.Split(";")[0];
            }
            
            Debugger.Log("GetPlayerAvatar   skinName=======" + skinName);
            Avatar tempAvatar = null;
            if (!string.IsNullOrEmpty(skinName))
            {
                tempAvatar = playerAvatarsDict[skinName];
                
                Debugger.Log("GetPlayerAvatar   skinName=======1111111" + skinName);
            }
            else
            {
                tempAvatar = null;
                Debugger.Log("GetPlayerAvatar   skinName=======3333333" + skinName);

            }
            return tempAvatar;
        }

        /// <summary>
        /// The download pass runs in every scene. The detection, movement and double-click work
        /// below run only in the map scenes once the local player, its MirrorPlayer and a finished
        /// load are all in place, each missing piece costing a frame of early return.
        /// </summary>
        void Update()
        {
            if (loadingFilesDict.Count > 0)
            {
                try
                {
                    // Both arrays are snapshots taken before any callback runs, so entries can be
                    // removed from the dictionary inside the loop. A file's key is found by taking
                    // its position in the values array and reading the pair at the same position,
                    // which relies on Values and the pair enumeration listing entries in the same
                    // order.
                    DownloadFile[] allDownloadFilesArr = loadingFilesDict.Values.ToArray();
                    KeyValuePair<string, DownloadFile>[] allDownloadPairsArr = loadingFilesDict.ToArray();
                    foreach (var item in allDownloadFilesArr)
                    {
                        if (item.state == DownloadFile.StateType.End)
                        {
                            if (item.completeCallback != null)
                            {
                                // The callback runs before the entry is removed, so during the
                                // call the file is still in loadingFilesDict.
                                item.completeCallback(item);
                                    
                                int index = Array.IndexOf(allDownloadFilesArr, item);
                                KeyValuePair<string, DownloadFile> kv = allDownloadPairsArr[index];

                                if (loadingFilesDict.ContainsKey(kv.Key))
                                {
                                    loadingFilesDict.Remove(kv.Key);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    
                }
            }
            
            // The scene name is re-read each frame, so a scene change is picked up without
            // resetting this object.
            currSceneName = SceneMgr.Ins.GetCurrSceneName();
            if (currSceneName.Equals("PlayerMaps") || currSceneName.Equals("PlayerMapsMapBox"))//
            {
                if (player == null)
                {
                    // The local player may not exist yet; the method returns and tries again next
                    // frame.
                    if (PlayerRolesMaster.Ins != null)
                    {
                        player = PlayerRolesMaster.Ins.localPlayer;    
                    }
                    return;
                }
                
                if (mirrorPlayer == null)
                {
                    if (player.GetComponent<MirrorPlayer>() != null)
                    {
                        mirrorPlayer = player.GetComponent<MirrorPlayer>();    
                    }
                    return;
                }
                
                // Nothing below runs while the player reports it is still loading.
                if (mirrorPlayer.isLoading)
                {
                    return;
                }
                
                //当前玩家的空间摄像机检测立方体视景检测
                currDetectDistanceTime += Time.deltaTime;
                // Runs once every maxDetectDistanceTime (5) seconds; the timer is reset to zero
                // rather than reduced, so any overshoot past 5 is dropped.
                if (currDetectDistanceTime >= maxDetectDistanceTime)
                {
                    currDetectDistanceTime = 0;
                    
                    //已部署摄像机在世界地图里
                    if (deployedCamViewDetectCubesList.Count > 0)
                    {
                        // Cubes without a targetObj are skipped. For the rest, ToolMgr measures
                        // the distance from the cube's lonLatPos to the camera's position. Beyond
                        // 10000 the target object, the cube's renderer and the cube's behaviour
                        // are switched off; within it the cube's GameObject, renderer and
                        // behaviour are switched on.
                        for (int i = 0; i < deployedCamViewDetectCubesList.Count; i++)
                        {
                            CamViewDetectCube camViewDetectCube = deployedCamViewDetectCubesList[i].GetComponent<CamViewDetectCube>();
                            if (camViewDetectCube.targetObj != null)
                            {

                                // The camera's geographic position, not the player transform, is
                                // the reference point for this check; Camera.main must carry a
                                // CesiumGlobeAnchor or this line throws.
                                double3 currPlayerLonLatAlt = Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
                                float distance = ToolMgr.Ins.GetLonLatDistance(camViewDetectCube.lonLatPos, currPlayerLonLatAlt);
                                if (distance > 10000)
                                {
                                    if (camViewDetectCube.targetObj != null)
                                    {
                                        camViewDetectCube.targetObj.SetActive(false);//需要关闭游戏Obj
                                    }

                                    camViewDetectCube.GetComponent<Renderer>().enabled = false;

                                    camViewDetectCube.enabled = false;
                                }
                                else
                                {
                                    deployedCamViewDetectCubesList[i].gameObject.SetActive(true);

                                    camViewDetectCube.GetComponent<Renderer>().enabled = true;

                                    camViewDetectCube.enabled = true;
                                }
                            }
                        }
                    }

                    //未部署摄像机在世界地图里
                    if (undeployedCamViewDetectCubesList.Count > 0)
                    {
                        // Same show-or-hide rule as the deployed list above, applied to cubes not
                        // yet placed on the map.
                        for (int i = 0; i < undeployedCamViewDetectCubesList.Count; i++)
                        {
                            CamViewDetectCube camViewDetectCube = undeployedCamViewDetectCubesList[i].GetComponent<CamViewDetectCube>();
                            if (camViewDetectCube.targetObj != null)
                            {

                                double3 currPlayerLonLatAlt = Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
                                float distance = ToolMgr.Ins.GetLonLatDistance(camViewDetectCube.lonLatPos, currPlayerLonLatAlt);
                                if (distance > 10000)
                                {
                                    if (camViewDetectCube.targetObj != null)
                                    {
                                        camViewDetectCube.targetObj.SetActive(false);//需要关闭游戏Obj
                                    }

                                    camViewDetectCube.GetComponent<Renderer>().enabled = false;

                                    camViewDetectCube.enabled = false;
                                }
                                else
                                {
                                    undeployedCamViewDetectCubesList[i].gameObject.SetActive(true);

                                    camViewDetectCube.GetComponent<Renderer>().enabled = true;

                                    camViewDetectCube.enabled = true;
                                }
                            }
                        }
                    }
                }
                
                currPlayerPos = player.transform.position;
                currDetectMoveTimeInterval += Time.deltaTime;
                // Every maxDetectMoveTimeInterval (2) seconds the position is compared with the
                // previous sample. Example: a move from (0,0,10) to (0,0,13) is 3 units, under
                // maxPlayerMoveDistance of 5, so the flag goes false; a move of 6 sets it true.
                // The flag is overwritten on each check, so it stays true only for one interval
                // after a large move unless the player keeps moving.
                if (currDetectMoveTimeInterval >= maxDetectMoveTimeInterval)
                {
                    // A zeroed last position is read as no earlier sample, so the first check
                    // always sets the flag; a player standing exactly at the origin is treated the
                    // same way.
                    if (lastPlayerPos != Vector3.zero)
                    {
                        float distance = Vector3.Distance(currPlayerPos, lastPlayerPos);
                        if (distance >= maxPlayerMoveDistance)
                        {
                            LocalData.isCanUpdateAroundSpaces_Objs = true;
                        }
                        else
                        {
                            LocalData.isCanUpdateAroundSpaces_Objs = false;
                        }
                    }
                    else
                    {
                        LocalData.isCanUpdateAroundSpaces_Objs = true;
                    }
                    
                    currDetectMoveTimeInterval = 0;
                    // The new sample is stored on every check, so distance is measured per
                    // 2-second window, not from the last position that triggered an update.
                    lastPlayerPos = currPlayerPos;
                }

                // Double-clicking media in the map scenes works only while the player is inside a
                // space.
                if (mirrorPlayer.isEnterSpace)
                {
                    //鼠标左键双击打开视频
                    if(Input.GetMouseButtonDown(0) && isCanDoubleClick)
                    {
                        //间隔0.2秒之内，两次鼠标左键双击才会执行
                        if (Time.realtimeSinceStartup - lastClickTime < timeInterval)
                        {
                            // Only colliders on the layers in the fixed layer mask can be hit; the
                            // first such hit along the ray is used.
                            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);//鼠标点击位置发射出的射线产生视口空间中的Ray（射线）
                            LayerMask layerMask = 262144;
                            if (Physics.Raycast(ray, out RaycastHit raycastHit, Mathf.Infinity, layerMask))
                            {
                                // Only colliders whose name holds MediaObj are targets; the name
                                // then chooses the kind. A name holding both Painting and Video
                                // ends as Video, since that check runs second and overwrites the
                                // values.
                                if (raycastHit.collider.name.Contains("MediaObj"))
                                {
                                    GameObject targetObject = raycastHit.collider.gameObject;//目标游戏物体
                                    VideoPlayer currVideoPlayer = null;//当前照片或者视频播放器
                                    string currMediaType = "";//当前照片或者视频类型
                                    Texture mainTexture = null;
                                    
                                    if (raycastHit.collider.name.Contains("Painting"))
                                    {
                                        if (raycastHit.collider.GetComponent<MediaObjCtrl>() != null)
                                        {
                                            MediaObjCtrl currMediaObjCtrl =
                                                raycastHit.collider.GetComponent<MediaObjCtrl>();
                                            currVideoPlayer = currMediaObjCtrl.videoPlayer;
                                            currMediaType = "Painting";
                                            // A painting opens with the MediaObjCtrl's own
                                            // texture, while a video uses its VideoPlayer's
                                            // texture.
                                            mainTexture = currMediaObjCtrl.texture;

                                            // Overwrites the global selected material for a
                                            // painting too, not only for a video.
                                            LocalData.currSelectedVideoMat = currMediaObjCtrl.material;
                                        }
                                    }
                                    if (raycastHit.collider.name.Contains("Video"))
                                    {
                                        if (raycastHit.collider.GetComponent<MediaObjCtrl>() != null)
                                        {
                                            MediaObjCtrl currMediaObjCtrl = raycastHit.collider.GetComponent<MediaObjCtrl>();
                                            currVideoPlayer = currMediaObjCtrl.videoPlayer;
                                            currMediaType = "Video";
                                            // A Video object must have its VideoPlayer assigned,
                                            // since its texture is read here without a null check.
                                            mainTexture = currVideoPlayer.texture;
                                            int matIndex = currMediaObjCtrl.matIndex;
                                            
                                            LocalData.currSelectedVideoMat = currMediaObjCtrl.material;
                                        }
                                    }
                                    
                                    // The viewer opens only when a branch found the media's type.
                                    if (currMediaType != "")
                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayMedia ,currVideoPlayer, currMediaType, mainTexture);
                                }
                            }
                            
                            isCanDoubleClick = true;
                        }
                        // Stamped on every left click, whether or not it completed a double-click,
                        // so three quick clicks open the viewer on the second click and again on
                        // the third.
                        lastClickTime = Time.realtimeSinceStartup;
                    }
                }
            }
            
            //编辑器场景里
            if (currSceneName.Equals("EditorSpace"))
            {
                //鼠标左键双击打开视频
                if(Input.GetMouseButtonDown(0))
                {
                    //间隔0.2秒之内，两次鼠标左键双击才会执行
                    if (isCanDoubleClick && Time.realtimeSinceStartup - lastClickTime < timeInterval)
                    {
                        // Reached only in the editor scene; the same hit test as the map scenes
                        // runs here without needing a player or an entered space, and the logs
                        // trace each stage.
                        Debugger.Log("gamemgr double click");
                        
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);//鼠标点击位置发射出的射线产生视口空间中的Ray（射线）
                        LayerMask layerMask = 262144;
                        if(Physics.Raycast(ray, out RaycastHit raycastHit, Mathf.Infinity, layerMask))
                        {
                            Debugger.Log("raycastHit.collider.name========111111" + raycastHit.collider.name);
                            
                            if (raycastHit.collider.name.Contains("MediaObj"))
                            {
                                
                                Debugger.Log("raycastHit.collider.name========33333" + raycastHit.collider.name);

                                GameObject targetObject = raycastHit.collider.gameObject;//目标游戏物体
                                VideoPlayer currVideoPlayer = null;//当前照片或者视频播放器
                                string currMediaType = "";//当前照片或者视频类型
                                Texture mainTexture = null;

                                if (raycastHit.collider.name.Contains("Painting"))
                                {
                                    if (raycastHit.collider.GetComponent<MediaObjCtrl>() != null)
                                    {
                                        MediaObjCtrl currMediaObjCtrl =
                                            raycastHit.collider.GetComponent<MediaObjCtrl>();
                                        currVideoPlayer = currMediaObjCtrl.videoPlayer;
                                        currMediaType = "Painting";
                                        mainTexture = currMediaObjCtrl.texture;

                                        LocalData.currSelectedVideoMat = currMediaObjCtrl.material;
                                    }
                                }

                                if (raycastHit.collider.name.Contains("Video"))
                                {
                                    if (raycastHit.collider.GetComponent<MediaObjCtrl>() != null)
                                    {
                                        MediaObjCtrl currMediaObjCtrl = raycastHit.collider.GetComponent<MediaObjCtrl>();
                                        currVideoPlayer = currMediaObjCtrl.videoPlayer;
                                        currMediaType = "Video";
                                        mainTexture = currVideoPlayer.texture;
                                        int matIndex = currMediaObjCtrl.matIndex;
                                        
                                        LocalData.currSelectedVideoMat = currMediaObjCtrl.material;
                                    }
                                }
                                
                                if (currMediaType != "")
                                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayMedia ,currVideoPlayer, currMediaType, mainTexture);
                            }
                        }
                        
                        isCanDoubleClick = true;
                    }
                    // Updated on every click here too; lastClickTime is shared with the map-scene
                    // branch.
                    lastClickTime = Time.realtimeSinceStartup;
                }
            }
        }


        //删一个选中的全局物体的数据到MongoDB数据库
        async void DeleteWorldObj(string id)
        {
            // Posts the object id with the current user and session ids as form fields. Callers
            // get no result, since this is async void; outcomes only reach the log. Success needs
            // both a successful transfer and a JSON status of "200"; a network error, another
            // status or a thrown exception is logged as an error.
            string url = "https://www.worldportal.example/api/v1/game/editor/material/deleteInfo";
            Dictionary<string, string> param = new Dictionary<string, string>()
            {
                { "userId", GameStart.CurrentUserId },
                { "sessionId", GameStart.SessionId },
                { "id", id }
            };

            try
            {
                // The using block disposes the request after the await, whichever branch is taken.
                using (UnityWebRequest request = UnityWebRequest.Post(url, param))
                {
                    request.certificateHandler = new WebRequestCertHandle();
                    request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    request.SetRequestHeader("Access-Control-Max-Age", "3600");
                    request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    // The custom auth header is produced by CommonFunction.RSAEncrypt from the two
                    // NetData key fields and is recomputed for each request.
                    request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                    await request.SendWebRequest();
                    if (request.result == UnityWebRequest.Result.Success)
                    {
                        Debugger.Log("删除一个全局游戏物体的信息发送到服务器成功：" + request.downloadHandler.text);

                        GlobalObjectsInWorldNetData globalObjectsNetData = JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);
                        // A reply without a status field leaves netStatus null, so Equals throws
                        // and the catch below reports it as an error.
                        string netStatus = globalObjectsNetData.status;
                        if (netStatus.Equals("200"))
                        {
                            Debugger.Log("被选中的全局物体从服务器删除成功！");
                        }
                        else
                        {
                            Debugger.LogError("被选中的全局物体从服务器删除失败！");
                        }
                    }
                    else
                    {
                        Debugger.LogError("删除一个全局游戏物体的信息发送到服务器时网络出错: " + request.error);
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.LogError("删除一个全局游戏物体时出错: " + ex.Message);
            }
        }

        //游戏退出时删除下载的文件
        private void OnApplicationQuit()
        {
            // Deletes the radio download folder and everything under it; the path is built from
            // the temp download root and GameStart.username, so only the current user's folder is
            // touched.
            string radioFilePath = ConstDef.DownloadTempFilePath + "/DownloadRadios/" + GameStart.username;
            if (Directory.Exists(radioFilePath))
            {
                Directory.Delete(radioFilePath, true);
            }
        }
        
        /// <summary>
        /// The coroutine is started by its string name so StopIEDelayCloseUIOperateWaitHint can
        /// cancel it by the same name; renaming the method breaks both without a compile error.
        /// </summary>
        public void StartIEDelayCloseUIOperateWaitHint()
        {
            StartCoroutine("IEDelayCloseUIOperateWaitHint");
        }
        
        public void StopIEDelayCloseUIOperateWaitHint()
        {
            StopCoroutine("IEDelayCloseUIOperateWaitHint");
        }
        
        /// <summary>
        /// Closes the operate-wait hint one second after starting unless stopped first;
        /// WaitForSeconds uses scaled time, so a timeScale of 0 keeps the hint open.
        /// </summary>
        IEnumerator IEDelayCloseUIOperateWaitHint()
        {
            yield return new WaitForSeconds(1f);
			
            SingletonMono<UIMgr>.Ins.Close(UIType.UIOperateWaitHint);
        }
        
        
        /// <summary>
        /// Called from Awake; the coroutine fetches the answer results and hands them to
        /// GetAnswQuestInfoCallBack.
        /// </summary>
        private void GetAnswQuestInfo()
        {
            DoAnswerFunction doAnswerFun = new DoAnswerFunction();
            StartCoroutine(doAnswerFun.GetQuestResByLocal(GetAnswQuestInfoCallBack));
        }

        //答题中获取的情况下，又选择退出，答题结果不会保存，需要重新回答
        private void GetAnswQuestInfoCallBack(AnswerQuestions questions)
        {
            // Replaces NetData.serverAnswerQuestList with the loaded list rather than merging, so
            // a later load overwrites it.
            NetData.serverAnswerQuestList = questions.qas;
        }
        
        
        /// <summary>
        /// requiresAuthority = false lets any client call this on the scene object without owning
        /// it. The server builds the screens itself, then the RPC asks every client to do the same.
        /// </summary>
        [Command(requiresAuthority = false)]
        public void CmdCreatePlayerUIScreen(string playerId, string playerName)
        {
            CreatePlayerUIScreen(playerId, playerName);
            RpcCreatePlayerUIScreen(playerId, playerName);
        }
        
        /// <summary>
        /// Runs on each client; the guards in CreatePlayerUIScreen decide whether anything is built
        /// there.
        /// </summary>
        [ClientRpc]
        public void RpcCreatePlayerUIScreen(string playerId, string playerName)
        {
            CreatePlayerUIScreen(playerId, playerName);
        }
        
        /// <summary>
        /// Builds nothing unless the local player, its MirrorPlayer, an entered space and
        /// LocalData.currEnterSpaceObj are all present. Only direct children of the space object
        /// are scanned, not deeper descendants.
        /// </summary>
        public void CreatePlayerUIScreen(string playerId, string playerName)
        {
            if (player == null)
            {
                return;
            }
            
            if (mirrorPlayer == null)
            {
                return;
            }

            if (mirrorPlayer.isEnterSpace == false)
            {
                return;
            }

            if (LocalData.currEnterSpaceObj == null)
            {
                return;
            }

            foreach (Transform child in LocalData.currEnterSpaceObj.transform)
            {
                // One screen is made for every child of the current space whose name holds
                // "calrinia_project_screen".
                if (child.name.Contains("calrinia_project_screen"))
                {
                    //在世界空间展示用户数据的2D UI
                    string assetName = "PlayerUIScreen";

        
                    Dictionary<string, UnityEngine.Object> assetObjs = AssetMgr.Ins.assetObjsDict;
                    GameObject screenObj = null;
                    // A prefab already in AssetMgr's cache is instantiated at once; otherwise
                    // YooAssets loads it and the screen is built in the completion callback.
                    if (assetObjs.ContainsKey(assetName))
                    {
                        screenObj = Instantiate(assetObjs[assetName] as GameObject);
                        screenObj.name = assetName;
                        // Parented under the 3D UI container, then placed at the marker's world
                        // position and rotation; a localScale of one makes the screen take on the
                        // parent's scale.
                        screenObj.transform.parent = SingletonMono<UIMgr>.Ins.GetUI<UIContainer3D>().additionalUIPar;
                        screenObj.transform.position = child.position;;
                        screenObj.transform.eulerAngles = child.eulerAngles;
                        screenObj.transform.localScale = Vector3.one;
                        // The screen shows the playerId and playerName that were passed in.
                        screenObj.GetComponent<PlayerUIScreen>().SetPlayerUIScreen(playerId, playerName, child.gameObject);
                    }
                    else
                    {
                        var handle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                        handle.Completed += value =>
                        {   
                            // Each marker that misses the cache starts its own load, so several
                            // completions can arrive; the key check keeps a second Add from
                            // throwing.
                            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                            {
                                AssetMgr.Ins.assetObjsDict.Add(assetName, value.AssetObject);
                            }
                            
                            // InstantiateSync clones from the finished handle. Each loop pass's
                            // lambda captures its own child, so every screen lands on its own
                            // marker.
                            screenObj = value.InstantiateSync();
                            screenObj.name = assetName;
                            screenObj.transform.parent = SingletonMono<UIMgr>.Ins.GetUI<UIContainer3D>().additionalUIPar;
                            screenObj.transform.position = child.position;;
                            screenObj.transform.eulerAngles = child.eulerAngles;
                            screenObj.transform.localScale = Vector3.one;

                            screenObj.GetComponent<PlayerUIScreen>().SetPlayerUIScreen(playerId, playerName, child.gameObject);
                        };
                    }
                }
            }
        }
    }
}
