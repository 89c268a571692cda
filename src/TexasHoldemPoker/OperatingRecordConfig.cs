/*
 * Keeps an in-memory list of hand ids for the game history viewer and answers paging questions
 * about it: which hand to open, which hand comes before or after a given one, and its position as
 * "n / total". The id list and the per-hand message dictionary are instance fields of the asset
 * cached in mConfig, so every caller shares them for as long as that loaded object lives.
 * SetOperatingRecordInfo appends ids from a protobuf repeated field in arrival order, skipping any
 * already held, and the paging methods read that order. The inspector fields supply the settlement
 * display prefab and the hand-action icons.
 */
using System.Collections.Generic;
using Google.Protobuf.Collections;
using UnityEngine;

namespace TexasHoldemPoker
{
    [CreateAssetMenu]
    public class OperatingRecordConfig : ScriptableObject
    {
        [SerializeField]
        private string mGamblingPartyID;
        // 历史记录对局结算展示
        [SerializeField]
        private GameObject mPlayerSettlementInformation;
        // 牌局结算玩家手牌状态
        [SerializeField] 
        private List<CardBotAction> mCardBotActionList;
        
        private static OperatingRecordConfig mConfig;

        /// <summary>
        /// Not serialized, so it starts empty whenever the asset is loaded and holds only ids added
        /// by SetOperatingRecordInfo; the order of first arrival gives the page numbers.
        /// </summary>
        private List<string> mHandIdList = new List<string>();

        /// <summary>
        /// Keyed by party id; each value collects, in call order, the messages passed to
        /// ReadInOperatingRecord for that id.
        /// </summary>
        private Dictionary<string, List<SendMessage>> mOperatingRecord = new Dictionary<string, List<SendMessage>>();

        // 返回牌对局信息展示
        public static GameObject LoadOperatingRecordObject => LoadOperatingRecordConfig().mPlayerSettlementInformation;

        /// <summary>
        /// Number of hand ids collected so far.
        /// </summary>
        public static int HandIdListCount => LoadOperatingRecordConfig().mHandIdList.Count;
        /// <summary>
        /// 获取要查看的PartyID
        /// </summary>
        public static string GetOpenOperatingRecordHandid()
        {
            if (LoadOperatingRecordConfig() != null)
            {
                // The newest id is the one to open; an empty list gives string.Empty.
                if (LoadOperatingRecordConfig().mHandIdList.Count <= 0)
                {
                    return string.Empty;
                }
                return LoadOperatingRecordConfig().mHandIdList[LoadOperatingRecordConfig().mHandIdList.Count - 1];
            }
            return string.Empty;
        }
        /// <summary>
        /// 设置操作记录
        /// </summary>
        /// <param name="_gamblingPartyIDList"></param>
        public static void SetOperatingRecordInfo(RepeatedField<string> _gamblingPartyIDList)
        {
            var loadOperatingRecordConfig = LoadOperatingRecordConfig();
            if (loadOperatingRecordConfig != null)
            {
                if (_gamblingPartyIDList.Count > 0)
                {
                    for (int i = 0; i < _gamblingPartyIDList.Count; i++)
                    {
                        // Linear duplicate check: holding [a, b] and receiving [b, c] leaves [a,
                        // b, c], at a cost of about n × m comparisons for n new ids against m held
                        // ones.
                        if (loadOperatingRecordConfig.mHandIdList.Find(s=>s == _gamblingPartyIDList[i]) == null)
                        {
                            loadOperatingRecordConfig.mHandIdList.Add(_gamblingPartyIDList[i]);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// 获取key
        /// </summary>
        /// <param name="_id"></param>
        /// <param name="_action"></param>
        public static string GetHandID(string _id , ButtonAction _action)
        {
            var operatingRecordConfig = LoadOperatingRecordConfig();
            if (operatingRecordConfig != null)
            {
                for (int i = 0; i < operatingRecordConfig.mHandIdList.Count; i++)
                {
                    if (operatingRecordConfig.mHandIdList[i] == _id)
                    {
                        // Last steps back and Nest steps forward, and both stop at the ends: in
                        // [a, b, c], Last from a gives a and Nest from c gives c. Other
                        // ButtonAction values, and ids not in the list, return string.Empty.
                        switch (_action)
                        {
                            case ButtonAction.Last:
                                return i - 1 < 0 ? operatingRecordConfig.mHandIdList[i] : operatingRecordConfig.mHandIdList[i - 1];
                            
                            case ButtonAction.Nest:
                                if (i + 1 < operatingRecordConfig.mHandIdList.Count)
                                {
                                    return operatingRecordConfig.mHandIdList[i + 1];
                                }
                                return operatingRecordConfig.mHandIdList[operatingRecordConfig.mHandIdList.Count - 1];
                        }
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 加载Page
        /// </summary>
        /// <param name="_partyID"></param>
        public static string LoadPage(string _partyID)
        {
            var operatingRecordConfig = LoadOperatingRecordConfig();
            if (operatingRecordConfig != null)
            {
                for (int i = 0; i < operatingRecordConfig.mHandIdList.Count; i++)
                {
                    if (operatingRecordConfig.mHandIdList[i] == _partyID)
                    {
                        // The position is 1-based: the second of five ids reads "2 / 5".
                        return (i + 1) + " / " + operatingRecordConfig.mHandIdList.Count;
                    }
                }
            }
            return string.Empty;
        }

        // 返回游戏日志配置
        public static OperatingRecordConfig LoadOperatingRecordConfig()
        {
            // mConfig keeps the first loaded instance, so later calls skip Resources.Load. The cached
            // lists rely on the loaded instance being the same object each time.
            if (mConfig == null)
            {
                return mConfig = Resources.Load<OperatingRecordConfig>("Config/OperatingRecordConfig");
            }
            else
            {
                return mConfig;
            }
        }

        // 返回操作记录序号
        public static string GetHandidIndex(string _handid)
        {
            var operatingRecordConfig = LoadOperatingRecordConfig();
            if (operatingRecordConfig != null)
            {
                for (int i = 0; i < operatingRecordConfig.mHandIdList.Count; i++)
                {
                    if (operatingRecordConfig.mHandIdList[i] == _handid)
                    {
                        // Same 1-based position as LoadPage, without the total.
                        return (i + 1).ToString();
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 读取此牌局的操作记录
        /// </summary>
        /// <param name="_partyID"></param>
        /// <param name="_sendMessage"></param>
        public static void ReadInOperatingRecord(string _partyID, SendMessage _sendMessage)
        {
            OperatingRecordConfig operatingRecordConfig = LoadOperatingRecordConfig();
            
            if (operatingRecordConfig != null)
            {
                // The first message for an id creates its list; later messages are appended to it.
                if (!operatingRecordConfig.mOperatingRecord.ContainsKey(_partyID))
                {
                    operatingRecordConfig.mOperatingRecord.Add(_partyID,new List<SendMessage>() { _sendMessage });
                }
                else
                {
                    operatingRecordConfig.mOperatingRecord[_partyID].Add(_sendMessage);
                }
            }
        }

        /// <summary>
        /// 获取Icon对象
        /// </summary>
        /// <param name="_byte"></param>
        public static CardBotAction LoadCardActionIcon(int _byte)
        {
            var operatingRecordConfig = LoadOperatingRecordConfig();
            if (operatingRecordConfig != null)
            {
                for (int i = 0; i < operatingRecordConfig.mCardBotActionList.Count; i++)
                {
                    // Compares the integer action code with mBotAction and returns the whole
                    // entry; an unknown code gives null.
                    if (operatingRecordConfig.mCardBotActionList[i].mBotAction == _byte)
                    {
                        return operatingRecordConfig.mCardBotActionList[i];
                    }
                }
            }

            return null;
        }
    }
}
