/*
 * Runs the quiz step of a treasure hunt. Awake starts a coroutine that builds one hidden item per
 * question in NetData.serverAnswerQuestList under questParObj. The ready button locks the player,
 * locally and through Mirror commands, and shows a random item. A wrong answer to ShowResult
 * redraws a question after 1.5 s; a right one adds a key after 1.5 s, fetches treasure info and
 * routes to a follow-up UI before closing. FocusIn resets the panel to the prologue.
 */
using MS;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Mirror;
using YooAsset;

public class UIAnswerQuestion : UIBase
{
    public Button btnReady;
    public Button btnNotReady;

    public GameObject prologueObj;   // 开场白
    public GameObject questParObj;   // 题目的父物体
    public GameObject resultObj;     // 结果

    private GameObject lastQuestItem;

    private List<GameObject> questItemList = new List<GameObject>();

    protected override void Awake() {
        base.Awake();

        // Started by name, so renaming IELoadAnswerQuest means updating this string. Items can
        // still be loading when ready is pressed; the child-count check only needs one to exist.
        this.StartCoroutine("IELoadAnswerQuest");  // 加载答题题目
        btnReady.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            if (questParObj.transform.childCount == 0) return;   // 题目尚未加载
            prologueObj.SetActive(false);
            TreasureMgr.Ins.LookAtNPC_OldMan();   // 相机朝向NPC

            PlayerRolesMaster.Ins.SetPlayerRunSkin(false);  // 设置玩家呼吸动作
            LocalData.isCanCtrlUser = false;   // 禁止玩家移动
            LocalData.isOtherInterac = true;   // 设置为与NPC交互状态

            Transform localPlayerObj = PlayerRolesMaster.Ins.localPlayer;  // 禁止同步玩家移动
            // The two Mirror commands repeat the local flags on the networked player; they are
            // skipped when there is no local player or it has no MirrorPlayer.
            if (localPlayerObj != null &&  localPlayerObj.GetComponent<MirrorPlayer>() != null)
            {
                MirrorPlayer mirrorPlayer = localPlayerObj.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(true);   // 设置为与NPC交互状态
                mirrorPlayer.CmdSetCanCtrlUserBool(false);  // 设置玩家无法移动
            }
            ShowQuestByIndex();           // 显示题目事件

            LocalData.isStartAnswerQuest = true;

            LocalData.isStartGroundTreasHunt = false;   // 停止计时

           
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIRaycastMask, null);  // 禁止射线

        });
        btnNotReady.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close", false);
            Close();
        }); // 放弃
    }

    private IEnumerator IELoadAnswerQuest()
    {
        // An empty server list creates no items, and the ready button then does nothing because
        // there is no child to pick.
        List<QuestionAnswer> questlist = NetData.serverAnswerQuestList;
        if (questlist.Count > 0) {

            string questItemName = "AnswerQuestItem";
            GameObject questItem = null;
            var _dict = AssetMgr.Ins.assetObjsDict;    
         
            for (int i = 0; i < questlist.Count; i++) {

                // The first pass may load the prefab asynchronously and cache it by name; passes
                // that find it in the dictionary instantiate without yielding.
                if (_dict.ContainsKey(questItemName)) {
                    questItem = Instantiate(_dict[questItemName] as GameObject);
                    questItem.name = questItemName;
                }
                else {
                    var assetHandle = YooAssets.LoadAssetAsync<GameObject>(questItemName);  // AssetBundle中的物体名称
                    yield return assetHandle;

                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(questItemName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(questItemName, assetHandle.AssetObject);
                    }


                    questItem = Instantiate(assetHandle.AssetObject as GameObject);  // 实例化物体
                    questItem.name = assetHandle.AssetObject.name;
                }

                // Assigning transform.parent keeps world position, so local position and scale are
                // reset to place the item at the parent's origin at its own size.
                questItem.transform.parent = this.questParObj.transform;     // 设置物体父物体
                questItem.GetComponent<RectTransform>().localPosition = Vector3.zero;
                questItem.GetComponent<RectTransform>().localScale = Vector3.one;
                questItem.GetComponent<QuestItem>().
                    SetQuestInfo(questlist[i].QuestionID, questlist[i].QuestionName,questlist[i].MaybeAnswer1, questlist[i].MaybeAnswer2,
                        questlist[i].MaybeAnswer3, questlist[i].MaybeAnswer4, questlist[i].RealAnswers);

                questItem.SetActive(false);
            }
            

        }
        
    }


    /// <summary>
    /// Reopening starts from the prologue, with no result and no question shown.
    /// </summary>
    public override void FocusIn() {
        base.FocusIn();

        prologueObj.SetActive(true);
        resultObj.SetActive(false);

        if (lastQuestItem != null) lastQuestItem.SetActive(false);
    }

    public override void FocusOut() {
        base.FocusOut();

        // Stops a redraw queued by a wrong answer from firing while the panel is out of focus.
        CancelInvoke("ShowQuestByIndex");
    }

    /// <summary>
    /// Result child 0 is the right-answer display and child 1 the wrong-answer one; all others are
    /// hidden. With no children, a right answer starts no treasure hint.
    /// </summary>
    public void ShowResult(bool isRight) {
        if (!resultObj.activeSelf)
            resultObj.SetActive(true);

        if (isRight) {
            for (int i = 0; i < resultObj.transform.childCount; i++) {
                if (i == 0) {
                    resultObj.transform.GetChild(i).gameObject.SetActive(true);
                    this.StartCoroutine("IEShowTreasureHint");     // 显示宝藏提示完成
                }
                else
                    resultObj.transform.GetChild(i).gameObject.SetActive(false);
            }

        }
        else {
            for (int i = 0; i < resultObj.transform.childCount; i++) {
                if (i == 1)
                    resultObj.transform.GetChild(i).gameObject.SetActive(true);
                else
                    resultObj.transform.GetChild(i).gameObject.SetActive(false);
            }
            // Name-based invoke: after 1.5 s the result is hidden and a new random question drawn,
            // which may be the same one again.
            Invoke("ShowQuestByIndex", 1.5f);
        }
    }

    private void ShowQuestByIndex() {
        if (lastQuestItem != null) lastQuestItem.SetActive(false);
        if (resultObj.activeSelf)
            resultObj.SetActive(false);   // 隐藏答题错误后的黄色文字框


        // Random.Range with int bounds excludes the maximum: with 3 items it returns 0, 1 or 2. An
        // empty parent would make GetChild throw, which the ready button checks first.
        int index = Random.Range(0, questParObj.transform.childCount);
        GameObject obj = questParObj.transform.GetChild(index).gameObject;
        obj.SetActive(true);

        lastQuestItem = obj;
    }

    private IEnumerator IEShowTreasureHint()
    {
        // Leaves the right-answer display on screen for 1.5 s before the key is added.
        yield return new WaitForSeconds(1.5f);

        TreasureMgr.Ins.AddPlayerKeysNumber();

        TreasureMgr.Ins.GetTreasureInfo(() =>
        {
            
            TipTreaCallBack();
          
        });
        
      
    }
    /// <summary>
    /// Runs when GetTreasureInfo calls back and closes this panel at the end of both branches. With
    /// treasure data it loads the key and opens the New York hunt UI, or elsewhere marks the quiz
    /// complete and opens the teleport UI. With none it resets the quiz flags and hands camera and
    /// run skin back to the player. It then removes the raycast mask and shows a retry tip.
    /// </summary>
    private void TipTreaCallBack()
    {
        if (!NetData.isNullTreasData)
        {
            TreasureMgr.Ins.LoadKey();
            
            
            if (LocalData.currLocationAddress == "New York America"){
                

                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UINewYorkTreaHunt, null);  
            }
            else {
                // 启动传送门提示框（显示组队或开宝箱）
                LocalData.isStartGroundTreasHunt = false;   // 关闭计时操作
                LocalData.isCompleteAnswerQuest = true; 
                LocalData.isStartAnswerQuest = false;
              
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIRaycastMask, null);  // 禁止射线
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UITeleportTreaHunt, null);
            }
            
        }
        else
        {
            LocalData.isStartGroundTreasHunt = false;   // 关闭计时操作
            LocalData.isCompleteAnswerQuest = false; 
            LocalData.isStartAnswerQuest = false;
            TreasureMgr.Ins.CamReFollowPlayer();
            //进入游戏模式前设置玩家骨骼
            PlayerRolesMaster.Ins.SetPlayerRunSkin(true);
           
            SingletonMono<UIMgr>.Ins.Close(UIType.UIRaycastMask);
          
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "The treasure chest address is empty. Please try again.");  
               
              
           
        }

        Close();
    }
}
