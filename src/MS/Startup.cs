/*
 * Boots the app. Awake registers the instance, keeps it across scene loads and takes a space id
 * from a launch deep link. Start copies role flags into LocalData, reads config flags and
 * command-line arguments, and starts a YooAsset chain of coroutines, each started by name on the
 * previous one's success: initialize the package for the chosen play mode, request the version,
 * update the manifest, create a downloader. With nothing to download, it clears unused cache and
 * instantiates the Framework prefab; otherwise UICheckRes shows the size and BeginDownload later
 * downloads and loads the same prefab. RemoteServices maps file names onto host URLs, and Entity
 * supplies overridable lifecycle hooks.
 */
using System;
using System.Collections;
using UnityEngine;
using YooAsset;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

namespace MS
{
    #region 窗口层级结构

    public class Startup : Entity
    {
        /// <summary>
        /// Set by the first Startup to wake; Awake never replaces it, so later instances leave it
        /// pointing at the first.
        /// </summary>
        public static Startup Ins;
        public bool isShowLog = true;
        public EPlayMode playMode;

        public Text textInfo;
        /// <summary>
        /// 下载补丁器
        /// </summary>
        public ResourceDownloaderOperation downloader;
        public GameObject loggerObj;
        public GameObject reporterObj;
        /// <summary>
        /// Replaced by the version the server reports in UpdatePackageVersion, then passed to the
        /// manifest update.
        /// </summary>
        private string packageVersion = "v1.0";
        private int downloadingMaxNum = 10;
        private int failedTryAgain = 3;

        //访问服务器的超时时间
        private int timeout = 60;

        public bool isHost;
        public bool isServer;
        public bool isClient;

        public string deeplinkURL;
        private bool isDeepLink;
        public bool isGoogleMapsTeleport = false;

        protected override void Awake()
        {
            // Resets the time scale on every Awake, whether or not this instance becomes Ins.
            Time.timeScale = 1;
            // Only the first instance subscribes to deep links, reads the launch URL and survives
            // scene loads; later instances skip all of that.
            if (Ins == null)
            {
                Ins = this;
                //Deeplink
                Application.deepLinkActivated += OnDeepLinkActivated;
                Debugger.Log("Application.absoluteURL:" + Application.absoluteURL);
                if (!string.IsNullOrEmpty(Application.absoluteURL))
                {
                    //应用程序是通过URL启动的，请按此方式处理URL。
                    OnDeepLinkActivated(Application.absoluteURL);
                }
                else
                {
                    deeplinkURL = null;
                }

                DontDestroyOnLoad(gameObject);
            }
        }

        private void OnDeepLinkActivated(string url)
        {
            deeplinkURL = url;
            #region
            // Everything after the first '?' is split into '&'-separated pairs, and any key=value
            // pair sets the space id whatever the key is. With several such pairs the last one
            // wins, and a URL with no '?' leaves the id as it was.
            string[] str = deeplinkURL.Split('?');
            if (str.Length > 1)
            {
                string[] str2 = str[1].Split('&');
                foreach (var item in str2)
                {
                    string[] str3 = item.Split('=');
                    if (str3.Length == 2)
                    {
                        // 会空间id     mylandmetaverse:450213
                        GameStart.CurrentSpaceId = "mylandmetaverse:" + str3[1];
                    }
                }
            }
            #endregion
            Debugger.Log("deeplinkURL GameStart.CurrentSpaceId:" + GameStart.CurrentSpaceId);
            isDeepLink = true;
        }

        protected override void Start()
        {
            // Order matters for the space id: Awake may have set it from a deep link, and
            // GetStartCommandParameter at the end of this method overwrites it if any argument
            // follows the program path.
            base.Start();
            LocalData.isHost = isHost;
            LocalData.isServer = isServer;
            LocalData.isClient = isClient;
            // The coroutine sets the status text and waits a second before reading
            // LocalData.yooAssetPackageName, so the assignment on the next line is in place by the
            // time the package is looked up.
            StartCoroutine(InitPackage());
            LocalData.yooAssetPackageName = "WindowsPackage";
            INIParser iNIParser = new INIParser();
            iNIParser.Open(Application.streamingAssetsPath + "/config.txt");
            // Values other than exactly "true" or "false" match neither branch and leave the
            // logger object and flag as they were.
            string logDebug = iNIParser.ReadValue("Debug", "Log", "false");
            if (logDebug == "true")
            {
                loggerObj.SetActive(true);
                Debugger.isShowLog = true;
            }
            if (logDebug == "false")
            {
                loggerObj.SetActive(false);
                Debugger.isShowLog = false;
            }
            string logGoogle = iNIParser.ReadValue("TeleportMethod", "GoogleMapsTeleport", "true");
            if (logGoogle == "true")
            {
                LocalData.isGoogleMapsTeleport = true;

            }
            if (logGoogle == "false")
            {
                LocalData.isGoogleMapsTeleport = false;
            }
            // An active reporter object turns logging on even when the config turned it off.
            if (reporterObj != null && reporterObj.activeSelf)
            {
                isShowLog = true;
                Debugger.isShowLog = isShowLog;
            }
            GetStartCommandParameter();
            Debugger.Log(LocalData.yooAssetPackageName);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        void DelayGetStartCommandParameter()
        {
            GetStartCommandParameter();
        }

        /// <summary>
        /// Every argument overwrites the space id, so the last one wins. Arguments shorter than 6
        /// characters get the "calriniaMetaverse:" prefix, spelled here with a capital M.
        /// </summary>
        void GetStartCommandParameter()
        {
            Debugger.Log("GetStartCommandParameter:");
            string[] str = Environment.GetCommandLineArgs();
            if (str.Length > 0)//有读到命令时
            {
                // Starts at index 1 because the first element of Environment.GetCommandLineArgs is
                // the program itself.
                for (int i = 1; i < str.Length; i++)
                {
                    var item = str[i];
                    Debugger.Log("GetStartCommandParameter arg:" + item);
                    //命令时 拿id  遍历判断 也可能是从url里读出的命令
                    if (item.Length < 6)//0,mylandmetaverse:450213,
                    {
                        GameStart.CurrentSpaceId = "calriniaMetaverse:" + item;
                    }
                    else
                    {
                        GameStart.CurrentSpaceId = item;
                    }
                }
            }
            Debugger.Log("GetStartCommandParameter GameStart.CurrentSpaceId==========" + GameStart.CurrentSpaceId);
        }

        /// <summary>
        /// 初始化资源包
        /// </summary>
        IEnumerator InitPackage()
        {
            textInfo.text = "Initialize resource package.";
            yield return new WaitForSeconds(1);
            // Creates the package only if none exists by that name, and only a newly created one
            // is made the default; later static YooAssets calls such as CreateResourceDownloader
            // and LoadAssetAsync work on the default package.
            YooAssets.Initialize();
            string packageName = LocalData.yooAssetPackageName;
            var package = YooAssets.TryGetPackage(packageName);
            if (package == null)
            {
                package = YooAssets.CreatePackage(packageName);
                YooAssets.SetDefaultPackage(package);
            }
            InitializationOperation initializationOperation = null;
            //编辑器模拟模式
            if (playMode == EPlayMode.EditorSimulateMode)
            {
                string buildinRoot = EditorSimulateModeHelper.SimulateBuild(packageName).PackageRootDirectory;
                EditorSimulateModeParameters createParameters = new EditorSimulateModeParameters();
                createParameters.EditorFileSystemParameters = FileSystemParameters.CreateDefaultEditorFileSystemParameters(buildinRoot);
                initializationOperation = package.InitializeAsync(createParameters);
            }
            //单机运行模式
            if (playMode == EPlayMode.OfflinePlayMode)
            {
                OfflinePlayModeParameters createParameters = new OfflinePlayModeParameters();
                createParameters.BuildinFileSystemParameters = FileSystemParameters.CreateDefaultBuildinFileSystemParameters();
                initializationOperation = package.InitializeAsync(createParameters);
            }
            //联机运行模式
            if (playMode == EPlayMode.HostPlayMode)
            {
                //从远程资源下载清单
                string defaultHostServer = GetHostServerURL();
                // Default and fallback hosts come from the same argument-less method, so they are
                // the same URL.
                string fallbackHostServer = GetHostServerURL();
                Debugger.Log("defaultHostServer======" + defaultHostServer);
                Debugger.Log("fallbackHostServer======" + fallbackHostServer);
                IRemoteServices remoteServices = new RemoteServices(defaultHostServer, fallbackHostServer);
                HostPlayModeParameters createParameters = new HostPlayModeParameters();
                createParameters.BuildinFileSystemParameters = FileSystemParameters.CreateDefaultBuildinFileSystemParameters();
                createParameters.CacheFileSystemParameters = FileSystemParameters.CreateDefaultCacheFileSystemParameters(remoteServices);
                initializationOperation = package.InitializeAsync(createParameters);
            }
            //联机运行模式 WebGL
            if (playMode == EPlayMode.WebPlayMode)
            {
                // 微信小游戏脱离Web服务器运行是没有本地缓存的必须设置为Web运行模式
                WebPlayModeParameters createParameters = new WebPlayModeParameters();
                string defaultHostServer = GetHostServerURL();
                string fallbackHostServer = GetHostServerURL();
                Debugger.Log("defaultHostServer======" + defaultHostServer);
                Debugger.Log("fallbackHostServer======" + fallbackHostServer);

                IRemoteServices remoteServices = new RemoteServices(defaultHostServer, fallbackHostServer);
                createParameters.WebServerFileSystemParameters = FileSystemParameters.CreateDefaultWebRemoteFileSystemParameters(remoteServices);
                initializationOperation = package.InitializeAsync(createParameters);
            }
            yield return initializationOperation;
            if (package.InitializeStatus == EOperationStatus.Succeed)
            {
                Debugger.Log("初始化成功");
                textInfo.text = "Obtain the latest resource version.";
                // Each next step is started by method name, so renaming UpdatePackageVersion or
                // the other steps chained this way breaks the chain at run time without a compile
                // error.
                StartCoroutine("UpdatePackageVersion");
            }
            else
            {
                Debugger.Log("初始化失败");
                // On failure the chain stops here, and the status text keeps its last message.
                Debugger.LogWarning(initializationOperation.Error ?? "");
            }
        }

        private string GetHostServerURL()
        {
            string hostServerIP = "";
            string appVersion = "v1.0";
            // The result is host + "/Bundles/PC/" + version; RemoteServices then appends "/" and
            // the file name.
            return hostServerIP + "/Bundles/PC/" + appVersion;
        }

        IEnumerator UpdatePackageVersion()
        {
            yield return new WaitForSecondsRealtime(0.5f);
            var package = YooAssets.GetPackage(LocalData.yooAssetPackageName);
            // The 60 is the request timeout; on success the reported version replaces
            // packageVersion for the manifest step.
            var operation = package.RequestPackageVersionAsync(false, 60);
            yield return operation;

            if (operation.Status == EOperationStatus.Succeed)
            {
                packageVersion = operation.PackageVersion;
                Debugger.Log($"资源版本更新成功 : {packageVersion}");
                textInfo.text = "Update resource list.";
                StartCoroutine("UpdatePackageManifest");
            }
            else
            {
                Debugger.LogError($"资源版本更新失败" + operation.Error);
                textInfo.text = "Failed to update patch manifest, please check the network status or server resource path.";
            }
        }

        IEnumerator UpdatePackageManifest()
        {
            yield return new WaitForSecondsRealtime(0.5f);
            var package = YooAssets.GetPackage(LocalData.yooAssetPackageName);
            // Loads the manifest for the version found in the previous step; the downloader
            // created next works from it.
            var operation = package.UpdatePackageManifestAsync(packageVersion, 60);
            yield return operation;

            if (operation.Status == EOperationStatus.Succeed)
            {
                Debugger.Log($"补丁清单更新成功");
                textInfo.text = "Create patch downloader.";
                StartCoroutine("CreateDownloader");
            }
            else
            {
                Debugger.LogError($"补丁清单更新失败" + operation.Error);
                textInfo.text = "Failed to update patch manifest, please check the network status or server resource path.";
            }
        }

        IEnumerator CreateDownloader()
        {
            yield return new WaitForSecondsRealtime(0.5f);
            int downloadingMaxNum = 10;
            int failedTryAgain = 3;
            // Allows ten concurrent downloads and three retries per failed file.
            downloader = YooAssets.CreateResourceDownloader(downloadingMaxNum, failedTryAgain);
            // Zero files goes straight to cache cleanup and loading; otherwise the chain waits for
            // the user through UICheckRes and BeginDownload.
            if (downloader.TotalDownloadCount == 0)//补丁清单的标签为 DefaultPackage ，在创建下载对象时不包含打包时清单未填写的标签
            {
                Debugger.Log("Not found any download files !");
                StartCoroutine("DownloadOver");
            }
            else
            {
                Debugger.Log($"Found total {downloader.TotalDownloadCount} files that need download ！");
                int totalDownloadCount = downloader.TotalDownloadCount;
                long totalDownloadBytes = downloader.TotalDownloadBytes;
                var foundUpdateFiles = new PatchEventDefine.FoundUpdateFiles();
                foundUpdateFiles.TotalCount = totalDownloadCount;
                foundUpdateFiles.TotalSizeBytes = totalDownloadBytes;
                // Converts bytes to mebibytes with a floor of 0.1 for display: 5,242,880 bytes
                // shows as "5.0" and 20,000 bytes as "0.1".
                float DownSize = foundUpdateFiles.TotalSizeBytes / 1048576f;
                DownSize = Mathf.Clamp(DownSize, 0.1f, float.MaxValue);
                var updateInfo = DownSize.ToString("f1");
                UICheckRes.Ins.ShowUpdateResInfo(foundUpdateFiles.TotalCount, updateInfo);
            }
        }
        IEnumerator DownloadOver()
        {
            textInfo.text = "Clean up unused cache files.";
            yield return new WaitForSeconds(0.5f);
            var package = YooAssets.GetPackage(LocalData.yooAssetPackageName);
            // Loading continues in Operation_Completed once the cleanup finishes, not when this
            // coroutine ends.
            var operation = package.ClearCacheFilesAsync(EFileClearMode.ClearUnusedBundleFiles);
            operation.Completed += Operation_Completed;
        }

        private void Operation_Completed(AsyncOperationBase obj)
        {
            // Hides the checking panel if the UICheckRes instance exists; otherwise hides the
            // parent of the status text.
            if (UICheckRes.Ins)
                UICheckRes.Ins.checkInfoObj.SetActive(false);
            else
                textInfo.transform.parent.gameObject.SetActive(false);
            // Loads the "Framework" prefab asynchronously, instantiates it at the origin with no
            // rotation and renames it so Unity's "(Clone)" suffix is dropped; IEBeginDownload
            // repeats the same load after a download.
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>("Framework");
            Debugger.Log(handle);
            handle.Completed += (value) =>
            {
                GameObject mainPrefabGo = Instantiate(value.AssetObject as GameObject, Vector3.zero, Quaternion.identity);
                mainPrefabGo.name = "Framework";
            };
        }

        /// <summary>
        /// 这是用户点立即更新时走的
        /// </summary>
        public void BeginDownload()
        {
            // Depends on CreateDownloader having found files, since it uses the downloader that
            // step stored.
            StartCoroutine("IEBeginDownload");
        }
        /// <summary>
        /// 这是用户点立即更新时走的
        /// </summary>
        IEnumerator IEBeginDownload()
        {
            // Errors only update the status text; if the download does not succeed, nothing after
            // the status check runs.
            downloader.DownloadErrorCallback = OnDownloadErrorCallback;
            downloader.BeginDownload();
            yield return downloader;
            if (downloader.Status == EOperationStatus.Succeed)
            {
                //糟糕的代码，为的是修复下载好之后，他还要去把主域名地址的上缓存下载开始判断的图片修复，
                //（资源是用户要下载的部分,更新按钮可能会在本该走步骤轮询一次结束之前点击）告诉操作人员，一切完成了
                yield return new WaitForSeconds(2f);
                UICheckRes.Ins.downloadResObj.SetActive(false);//修复显示图片的异常，有时候带宽好的话，2秒就下载完成了，表情还在下载中....等修复
                                                               //走到这里 表示完成资源下载了
                AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>("Framework");
                Debugger.Log(handle);
                handle.Completed += (value) =>
                {
                    GameObject mainPrefabGo = Instantiate(value.AssetObject as GameObject, Vector3.zero, Quaternion.identity);
                    mainPrefabGo.name = "Framework";
                };
            }
        }

        /// <summary>
        /// 下载错误
        /// </summary>
        private void OnDownloadErrorCallback(DownloadErrorData errorData)
        {
            Debugger.Log("OnDownloadErrorCallback");
            textInfo.text = "Failed to download file : " + errorData.ErrorInfo + ".";
        }

        /// <summary>
        /// 当下载进度发生变化
        /// </summary>
        /// <param name="totalDownloadCount"></param>
        /// <param name="currentDownloadCount"></param>
        /// <param name="totalDownloadBytes"></param>
        /// <param name="currentDownloadBytes"></param>
        private void OnDownloadProgressCallback(int totalDownloadCount, int currentDownloadCount, long totalDownloadBytes, long currentDownloadBytes)
        {
            Debugger.Log("OnDownloadProgressCallback");
            UICheckRes.Ins.DownloadProgress(totalDownloadCount, currentDownloadCount, totalDownloadBytes, currentDownloadBytes);
        }

        /// <summary>
        /// 当资源包下载更新完毕 (补丁解压完毕)，脚本字节码更新重启游戏，解释执行热更脚本
        /// </summary>
        /// <param name="isSucceed"></param>
        private void OnDownloadOverCallback(bool isSucceed)
        {
            Debugger.Log("OnDownloadOverCallback");
        }

        /// <summary>
        /// 下载开始时
        /// </summary>
        private void OnStartDownloadFileCallback(string fileName, long sizeBytes)
        {
            Debugger.Log("OnStartDownloadFileCallback");
        }
    }

    #endregion

    #region 常用组件
    /// <summary>
    /// Supplies YooAsset with download URLs by joining a host and a file name with a slash, using
    /// the default host for the main URL and the fallback host for the retry URL.
    /// </summary>
    public class RemoteServices : IRemoteServices
    {
        private readonly string _defaultHostServer;
        private readonly string _fallbackHostServer;

        public RemoteServices(string defaultHostServer, string fallbackHostServer)
        {
            _defaultHostServer = defaultHostServer;
            _fallbackHostServer = fallbackHostServer;
        }
        string IRemoteServices.GetRemoteFallbackURL(string fileName)
        {
            return $"{_fallbackHostServer}/{fileName}";
        }
        string IRemoteServices.GetRemoteMainURL(string fileName)
        {
            return $"{_defaultHostServer}/{fileName}";
        }
    }
    /// <summary>
    /// Base for the project's behaviours: empty virtual Unity message methods so subclasses can
    /// override them and call base, plus show and destroy helpers.
    /// </summary>
    public class Entity : MonoBehaviour
    {
        /// <summary>
        /// 进入游戏后逻辑部分
        /// </summary>
        protected virtual void Awake()
        {
        }
        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }
        protected virtual void FixedUpdate()
        {
        }

        protected virtual void OnDisable()
        {
        }
        protected virtual void OnDestroy()
        {
        }
        protected virtual void OnApplicationQuit()
        {
        }

        public virtual void Show(bool show)
        {
            // Skips SetActive when the state already matches.
            if (gameObject.activeSelf != show)
            {
                gameObject.SetActive(show);
            }
        }

        /// <summary>
        /// 销毁窗口
        /// </summary>
        public void Destroy()
        {
            // Destroys the whole GameObject, not just this component; the call resolves to Unity's
            // Object.Destroy.
            Destroy(gameObject);
        }
    }
    #endregion
}
