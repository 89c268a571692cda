/*
 * Tracks one battle side's kill total and player count and shows them on a panel; subclasses set
 * the side's color in Start. Totals arrive either as an absolute value through GetKillSum or one
 * kill at a time through AddKillSum.
 */
using Mirror;
using MS;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BattlePlayers : MonoBehaviour
{
    public CampType campType;

    public int killSum;
    public Text txtKillSum;     //the kill number text of battle players panel
    public Transform iconsContentTf;
    [System.NonSerialized]
    public Color iconColor;
    public Text txtPlayersCount;

    public virtual void Awake()
    {
    }

    public virtual void OnEnable()
    {
        // Only offline battles restart the total at zero on enable; in other modes the value held
        // from before is shown again.
        if(BattleMgr.Ins.gameBattleType ==  GameBattleType.Offline)
            killSum = 0;

        txtKillSum.text = killSum.ToString();
    }

    public void GetKillSum(int killNum)
    {
        killSum = killNum;
        txtKillSum.text = killNum.ToString();
    }

    public void AddKillSum()
    {
        killSum++;
        txtKillSum.text = killSum.ToString();
    }

    public void SetPlayersCount(int count)
    {
        #region logic: 人数大于5人后才显示字体
        
        // The count text is hidden by scaling it to zero rather than deactivating it: a count of 5
        // gives scale zero, and 6 gives 0.8.
        if(count>5)
            txtPlayersCount.transform.localScale = Vector3.one*0.8f;
        else
            txtPlayersCount.transform.localScale = Vector3.zero;
        #endregion
        txtPlayersCount.text = count.ToString();
    }

    //when quit battle win,to reset battle count
    public void ResetBattlePlayerInfo()
    {
        killSum = 0;

        txtKillSum.text = "0";
        txtPlayersCount.text = "";
        
        // Destroy is deferred to the end of the frame, so childCount stays fixed while the loop
        // runs and every icon child is removed.
        for (int i = 0; i < iconsContentTf.childCount; i++)
        {
            Destroy(iconsContentTf.GetChild(i).gameObject);
        }
    }

    public virtual void Start()
    {
        
    }

    public virtual void Update()
    {
        
    }

    public virtual void OnDisable()
    {
        SetPlayersCount(0);
    }

    public virtual void OnDestroy()
    {
        
    }
}
