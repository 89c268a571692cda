/*
 * Scene-level hub for the poker table. Awake publishes the single App through the static instance
 * field; enabling it clears shared join data, registers the UI roots with GameUIManage and
 * registers the game with the message layer. It also owns the disconnection tip panel and tracks
 * the player's current network state. The panel's visibility depends on whether GameControl exists
 * and whether the desk match is over. Escape switches between fullscreen and a 960x540 window,
 * pop-up and menu panels can be closed from the top down, and a quit request sends an exit message
 * before shutting down the HTTP layer.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.WellaRo.ServerResources;
using System.Threading.Tasks;
using Debug = UnityEngine.Debug;
using System;
using MS;
namespace TexasHoldemPoker
{
    public class App : Entity
    {
        static BestHttpController controller = new BestHttpController();

        #region Individual achievements

        PersonalGradeResource mPGR = new PersonalGradeResource();

        public PersonalGradeResource PGR => mPGR;
        #endregion

        #region Instance properties

        string mUserId;
        string mNikeName;
        public string mRoomId;
        public int mPlayerChip;
        public Camera mCamera;
        bool isQuitting = false;
        PlayerNetworkAction mPlayerNetworkAction;

        #endregion

        #region Serialize the field 
        [SerializeField] Transform mTexasPoker;
        [SerializeField] Transform mBaseRoot;
        [SerializeField] Transform mMenuRoot;
        [SerializeField] Transform mPopRoot;
        [SerializeField] Transform mTips;
        [SerializeField] GameMusicSystem mMusicSystem;
        [SerializeField] NetworkDisconnection mNetworkDisconnection;
        /// <summary>
        /// Root objects of the Texas Poker scene to keep. DecideSceneObject destroys every other
        /// root object, comparing by reference.
        /// </summary>
        [SerializeField, Header("场景物体")] List<GameObject> mSceneObject;

        #endregion

        #region Data access
        public string UserId => mUserId;

        public string NikeName => mNikeName;

        public Transform PopRoot
        {
            get { return mPopRoot; }
        }
        public Transform TipsParent
        {
            get { return mTips; }
        }
        /// <summary>
        /// Reads the panel's own activeSelf flag, so it can be true even while a parent is
        /// inactive.
        /// </summary>
        public bool NetworkDisconnectionGetAction => mNetworkDisconnection.gameObject.activeSelf;
        #endregion

        #region Network related operations
        public static App instance;
        #region Network link related operations
        /// <summary>
        /// 设置断网提示面板的显示状态
        /// </summary>
        public void UpdateNetworkDisconnectionAction(bool _bool)
        {
            // Without a GameControl, the panel simply follows the flag, and a missing panel
            // reference is tolerated. With a GameControl, a finished match forces the panel hidden
            // whatever the flag says.
            if (GameControl.instance == null)
            {
                Debugger.Log("是否打开网络检测" + _bool);
                if (mNetworkDisconnection != null)
                {
                    mNetworkDisconnection.gameObject.SetActive(_bool);
                }
                return;
            }
            if (TexasDesk.instance.MatchOver == MatchOver.Over)
            {
                mNetworkDisconnection.gameObject.SetActive(false);
                return;
            }
            mNetworkDisconnection.gameObject.SetActive(_bool);
        }
        public void TimeFractureNetworkDisconnection()
        {
            // Both entry points run the panel's HandleNetworkDisconnection as a coroutine owned by
            // App and differ only in the tip type they pass.
            StartCoroutine(mNetworkDisconnection.HandleNetworkDisconnection(TipsType.TimeFracture));
        }
        public void CheckNetworkNetworkDisconnection()
        {
            StartCoroutine(mNetworkDisconnection.HandleNetworkDisconnection(TipsType.CheckNetwork));
        }

        /// <summary>
        /// This only sets the panel's mIsHandlingDisconnection flag back to false, so a new
        /// disconnection can be handled.
        /// </summary>
        public void IsHandlingDisconnection()
        {
            mNetworkDisconnection.mIsHandlingDisconnection = false;
        }
        #endregion

        #endregion

        #region Unity life cycle
        protected override void Awake()
        {
            // Set in Awake so other objects can reach App.instance from their own OnEnable or
            // Start. ExitGame also reads UserId through it.
            instance = this;
        }
        protected override void OnEnable()
        {
            // Clears joined-room players left over from an earlier session before the room is
            // entered again.
            if (GameInfoConfig.JoinRoomPlayerDic.Count != 0) { GameInfoConfig.JoinRoomPlayerDic.Clear(); }       
            // The UI roots must be registered here before any panel is shown or closed through
            // GameUIManage.
            GameUIManage.InitUIPanelRoot(mBaseRoot, mMenuRoot, mPopRoot);
            mNetworkDisconnection.gameObject.SetActive(false);
            mPlayerNetworkAction = PlayerNetworkAction.None;
            // The user id and nickname are copied once per enable. Later changes in
            // GameInfoManager are not picked up until the next OnEnable.
            mUserId = GameInfoManager.PlayerId;
            mNikeName = GameInfoManager.NikeName;
            Debugger.Log("START GAME");
            MessageSendScript.RegisterGame();
            GameManager.mJoinGameResp = null;
            // ExitGame runs only up to its first await before this handler returns true and the
            // quit carries on.
            Application.wantsToQuit += () =>
            {
                ExitGame();
                return true;
            };
        }

        protected override void Update()
        {

            // Input is ignored until a player id is known, whether it is null or empty.
            if (GameInfoManager.PlayerId == null || GameInfoManager.PlayerId == string.Empty) return;

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debugger.Log("变换视角");
                // LocalData.isFullScreen holds true while the game is windowed. When it is true,
                // Escape goes fullscreen and clears the flag. When it is false, Escape drops to a
                // 960x540 window and sets the flag.
                if (LocalData.isFullScreen)
                {
                    Screen.fullScreen = true;
                    LocalData.isFullScreen = false;

                }
                else
                {
                    Screen.fullScreen = false;
                    Screen.SetResolution(960, 540, false);
                    LocalData.isFullScreen = true;
                }
                // If the base panel is open, it receives the new flag value.
                if (GameBasePanel.instance != null)
                {
                    GameBasePanel.instance.SetScreen = LocalData.isFullScreen;
                }
            }
        }

        #endregion
        #region Current user status
        public PlayerNetworkAction PlayerNetworkAction => mPlayerNetworkAction;
        public void UpdatePlayerNetworkAction(PlayerNetworkAction playerNetworkAction)
        {
            if (playerNetworkAction != mPlayerNetworkAction)
            {
                mPlayerNetworkAction = playerNetworkAction;
            }

        }
        #endregion

        #region Close child object
        public void CloseGamePopRootChilds()
        {
            if (mPopRoot.childCount > 0)
            {
                // Walks from the last, topmost child downward and stops at the first panel marked
                // for manual manipulation, so that panel and everything beneath it stay open.
                // Going backwards keeps the remaining indices valid while panels are removed.
                for (int i = mPopRoot.childCount - 1; i >= 0; i--)
                {
                    if (GameUIManage.GetPanelManualManipulation(mPopRoot.GetChild(i).gameObject))
                    {
                        break;
                    }
                    GameUIManage.DisPanel(GameUIManage.GetPanelName(mPopRoot.GetChild(i).gameObject));
                }
            }
        }
        public void CloseGameMenuRootChilds()
        {
            if (mMenuRoot.childCount > 0)
            {
                for (int i = mMenuRoot.childCount - 1; i >= 0; i--)
                {
                    // Closes every menu panel from the top down, with no manual-manipulation
                    // check.
                    GameUIManage.DisPanel(GameUIManage.GetPanelName(mMenuRoot.GetChild(i).gameObject));
                }
            }
        }
        #endregion

        #region Various logic processing
        public void DecideSceneObject()
        {
            Scene scene = default(Scene);
            // The scene is looked up by name. Every root object not listed in mSceneObject is
            // destroyed, including anything spawned at root level later.
            scene = SceneManager.GetSceneByName("Texas Poker");
            var rootObjects = scene.GetRootGameObjects();
            for (int i = 0; i < rootObjects.Length; i++)
            {
                if (mSceneObject.Find(s => s == rootObjects[i]) == null)
                {
                    Destroy(rootObjects[i]);
                }
            }
        }
        #endregion
        private async void ExitGame()
        {
            // The fixed handle and action numbers, together with an empty ExitUserReq, make up the
            // exit request for the joined room and the current session.
            SendMessage sendMessage = new SendMessage() { HandleNum = "1", ActionNum = "112", RoomId =  GameInfoConfig.JoinRoomID, UserId = instance.UserId, SessionId = GameInfoManager.Session, ExitUserReq = new ExitUserReq() };
            MessageSendScript.Controller.KillGame(sendMessage);
            // Waits one second after KillGame before freezing game time and notifying BestHTTP's
            // update delegator that the application is quitting.
            await Task.Delay(1000);
            Time.timeScale = 0; 
            BestHTTP.HTTPUpdateDelegator.UnityApplication_WantsToQuit();
        }
    }
}
