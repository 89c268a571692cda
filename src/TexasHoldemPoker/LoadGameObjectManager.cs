/*
 * Creates scene objects under a given parent. Most helpers instantiate a prefab, parent it, and
 * reset its local position and scale; some also set rotation, active state or a tip text.
 * GetReadyPlayerAvatar turns a model string into an asset key and instantiates from a shared asset
 * dictionary, loading and caching the asset on a miss. It then attaches a PlayerControl and
 * registers it in GameControl.PlayerDic by UserId. LoadImageFromUrl and ReadyPlayerMeLoader fetch
 * web data, for a head sprite and for an avatar gender.
 */
using Cysharp.Threading.Tasks;
using MS;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace TexasHoldemPoker {
    /// <summary>
    /// Holds only static methods, so no instance state is shared between calls.
    /// </summary>
    public class LoadGameObjectManager {
        /// <summary>
        /// 创建传入物体到指定的父物体中
        /// </summary>
        /// <param name="_object"></param>
        /// <param name="_parent"></param>
        /// <returns></returns>

        public static async Task<GameObject> LoadGameObject(GameObject _object, Transform _parent)
        {
            // SetParent keeps the world transform by default, so the local position and scale are
            // reset afterwards to place the copy at the parent's origin at unit scale.
            GameObject _workObject = Object.Instantiate(_object);
            _workObject.transform.SetParent(_parent);
            _workObject.transform.localPosition = Vector3.zero;
            _workObject.transform.localScale = Vector3.one;
            return _workObject;
        }

        /// <summary>
        /// 加载玩家Avatar到指定的父物体中
        /// </summary>
        /// <param name="_playerInfo"></param>
        /// <param name="_parent"></param>
        /// <returns></returns>
        public static async Task<GameObject> GetReadyPlayerAvatar(PlayerInfo _playerInfo, Transform _parent)
        {
            // The prefix and the extension are stripped, leaving a bare identifier used as the
            // asset key. Example: prefix plus "abc.glb" becomes "abc".
            string _playerModel = _playerInfo.PlayerModel;
            string modelUrlPrefix = "https://models.readyplayer.me/";
            if (_playerModel.Contains(modelUrlPrefix))
            {
                _playerModel = _playerModel.Replace(modelUrlPrefix, "");
            }
            if (_playerModel.Contains(".glb"))
            {
                _playerModel = _playerModel.Replace(".glb", "");
            }

            Debugger.Log("LoadGameObjectManager11111111111" + _playerModel);

            Dictionary<string, Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;
            GameObject workObject = null;

            if (assetObjsDict.ContainsKey(_playerModel))
            {
                // Instantiate appends "(Clone)" to names, so the asset's own name is restored.
                workObject = Object.Instantiate(assetObjsDict[_playerModel] as GameObject);
                workObject.name = assetObjsDict[_playerModel].name;
            }
            else
            {
                var handle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(_playerModel);
                await handle;

                // Checked again after the await, so the asset is stored only when no entry for
                // this key exists yet.
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(_playerModel))
                {
                    AssetMgr.Ins.assetObjsDict.Add(_playerModel, handle.AssetObject);
                }
                workObject = Object.Instantiate(handle.AssetObject as GameObject);
                workObject.name = handle.AssetObject.name;
            }

            workObject.transform.SetParent(_parent);
            workObject.AddComponent<PlayerControl>();
            // Dictionary.Add throws if this UserId is already registered, so a user's avatar can
            // be loaded only while no PlayerControl is registered for it.
            GameControl.instance.PlayerDic.Add(_playerInfo.UserId, workObject.GetComponent<PlayerControl>());
            // Only scale is set after parenting; position and rotation keep whatever SetParent
            // produced.
            workObject.transform.localScale = Vector3.one * 2.7f;
            workObject.GetComponent<PlayerControl>().PlayerInfo = _playerInfo;
            // The player's chair number is cast to WayPointType to pick that seat's waypoint root.
            workObject.GetComponent<PlayerControl>().WayPointList = JoinRoomRoot.instance.GetWayPointRoot((WayPointType)_playerInfo.PlayerChair);
            workObject.GetComponent<PlayerControl>().GameAction = _playerInfo.PlayerAction;
            return workObject;
        }

        public static GameObject LoadPlayerInit(Transform _parent)
        {
            // Same parent-and-reset pattern, using the configured player-info prefab.
            GameObject _workObject = Object.Instantiate(GameObjectConfig.LoadPlayerInfo());
            _workObject.transform.SetParent(_parent);
            _workObject.transform.localPosition = Vector3.zero;
            _workObject.transform.localScale = Vector3.one;
            return _workObject;
        }

        /// <summary>
        ///  卡牌的信息
        /// </summary>
        /// <param name="_object"></param>
        /// <param name="_parent"></param>
        /// <returns></returns>
        public static async UniTask<GameObject> LoadPlayerCard(GameObject _object, Transform _parent)
        {
            GameObject _workObject = Object.Instantiate(_object);
            _workObject.transform.SetParent(_parent);
            // World rotation is zeroed, and the card is enlarged to 3.4 times unit scale.
            _workObject.transform.eulerAngles = new Vector3(0, 0, 0);
            // The card is placed at the parent's origin.
            _workObject.transform.localPosition = Vector3.zero;
            _workObject.transform.localScale = Vector3.one * 3.40f;
            return _workObject;
        }

        /// <summary>
        /// 创造提示物体
        /// </summary>
        /// <param name="_popUI"></param>
        /// <param name="_parent"></param>
        /// <param name="_tips"></param>
        /// <returns></returns>
        public static GameObject LoadGameUIObject(GameObject _popUI, Transform _parent, string _tips)
        {
            GameObject _workObject = Object.Instantiate(_popUI);
            _workObject.transform.SetParent(_parent);
            _workObject.transform.localPosition = Vector3.zero;
            _workObject.transform.localScale = Vector3.one;
            // The prefab must carry a MainPanelTips component; GetComponent returns null otherwise
            // and this assignment throws.
            _workObject.GetComponent<MainPanelTips>().Tips = _tips;
            return _workObject;
        }

        public static GameObject LoadPlayerCardPos(Transform _parent)
        {
            // Same parent-and-reset pattern, using the configured card-position prefab.
            GameObject _workObject = Object.Instantiate(GameInfoConfig.CardPos);
            _workObject.transform.SetParent(_parent);
            _workObject.transform.localPosition = Vector3.zero;
            _workObject.transform.localScale = Vector3.one;
            return _workObject;
        }

        /// <summary>
        /// 加载筹码
        /// </summary>
        /// <param name="_show"></param>
        /// <param name="_parent"></param>
        /// <returns></returns>
        public static async Task<GameObject> LoadGameChips(bool _show, Transform _parent)
        {

            // The Chip_1 prefab is used whatever the caller wants; visibility comes from _show,
            // followed by a zeroed local position and rotation and triple scale.
            GameObject _workObject = Object.Instantiate(GameObjectConfig.LoadChipObject(ChipType.Chip_1));
            _workObject.transform.SetParent(_parent);
            _workObject.SetActive(_show);
            _workObject.transform.localPosition = Vector3.zero;
            _workObject.transform.eulerAngles = Vector3.zero;
            _workObject.transform.localScale = Vector3.one * 3;
            return _workObject;
        }

        /// <summary>
        /// 加载头像
        /// </summary>
        /// <param name="_image"></param>
        /// <param name="_url"></param>
        /// <returns></returns>
        public static async void LoadImageFromUrl(Image _image, string _url)
        {
            // The default head image appears at once. Since the method is async void, callers
            // cannot await it and get no signal when the download finishes.
            _image.sprite = GameObjectConfig.GetPlayerHeadImage;
            using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(_url))
            {
                // On failure the head image above stays.
                await request.SendWebRequest();
                if (request.result == UnityWebRequest.Result.Success)
                {
                    Texture2D texture = DownloadHandlerTexture.GetContent(request);
                    // The sprite covers the whole texture with its pivot at the centre.
                    _image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
            }
        }




        /// <summary>
        /// 加载Avatar
        /// </summary>
        /// <param name="_url"></param>
        /// <param name="_outfitGender"></param>
        /// <returns></returns>
        public static IEnumerator ReadyPlayerMeLoader(string _url, System.Action<OutfitGender> _outfitGender)
        {
            // Has to run as a coroutine; the result reaches the caller only through the callback.
            using (UnityWebRequest request = UnityWebRequest.Get(_url))
            {
                yield return request.SendWebRequest();
                if (request.result == UnityWebRequest.Result.Success)
                {
                    // JsonUtility fills the model's outfitGender field from the response body.
                    ReadyPlayerMeModel defaultAvatar = JsonUtility.FromJson<ReadyPlayerMeModel>(request.downloadHandler.text);
                    // Other gender values call nothing; the caller gets the gender through the
                    // _outfitGender callback.
                    switch (defaultAvatar.outfitGender)
                    {
                        case "masculine":
                            _outfitGender(OutfitGender.Masculinity);
                            break;
                        case "feminine":
                            _outfitGender(OutfitGender.Femininity);
                            break;
                    }
                }
            }
        }
    }
}
