/*
 * Collects a space's height, per-tier ticket prices, an entry description and an enable flag from
 * input fields. On submit it stores them as trimmed strings in the static LocalDataOther fields,
 * then closes the panel. The close button closes without saving. Whenever this component is
 * disabled, it returns control to the local user; if the local player has a MirrorPlayer, it also
 * sends the same two flags through that component's Cmd methods.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using MS;
using Debug = Debugger;
using System.Net.Http;
using System;
using Newtonsoft.Json;
using TMPro;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

public class UITicket : UIBase
{
    public InputField txtSpaceHeight;               //输入space建筑高度框
    public InputField txtTicket;                    //输入space对应的TICKET价格框
    public InputField txtMonthlyTicket;             //输入月票框
    public InputField txtSeasonTicket;              //输入Season票框
    public InputField txtAnualTicket;               //输入年卡票框
    public InputField txtLifetimeTicket;            //输入终身票框
    public InputField txtDescription;               //输入入场提示框
    public Toggle isEnableToggle;                  //设置是否启用入场券开关

    public Button btnClose;                         //关闭按钮
    public Button btnSubmit;                        //提交按钮

    protected override void Awake()
    {
        base.Awake();
        btnClose.onClick.AddListener(() =>
        {
            Debug.Log("UIDonation  btnClose  !");
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });

        btnSubmit.onClick.AddListener(() =>
        {
            Debug.Log("UIDonation  btnSubmit  !");
            AudioMgr.Ins.PlayClickAudio("Click");
            ticketSaveOrUpdate();
        });
    }

    public void ticketSaveOrUpdate()
    {
        try
        {
            Debug.Log("UIDonationControl  donationSave  start !");
            //建筑高度
            string spaceHeight = txtSpaceHeight.text.Trim();

            //门票价格
            string ticket = txtTicket.text.Trim();

            //月票价格
            string monthlyTicket = txtMonthlyTicket.text.Trim();

            //Season票价格
            string seasonTicket = txtSeasonTicket.text.Trim();

            //Anual票价格
            string anualTicket = txtAnualTicket.text.Trim();

            //Lifetime票价格
            string lifetimeTicket = txtLifetimeTicket.text.Trim();

            //描述
            string description = txtDescription.text.Trim();

            bool isEnable = false;
            if (isEnableToggle.isOn)
            {
                isEnable = true;
            }

            Debug.Log("UIDonationControl  donationSave  spaceHeight :" + spaceHeight+" ticket:"+ ticket
                +" tonthlyTicket:" + monthlyTicket + " description:" + description +" isEnable:"+ isEnable.ToString()
                +" anualTicket:" + anualTicket + " ifetimeTicke:" + lifetimeTicket);
            // Input is rejected only when height, ticket and description are all empty. For
            // example, height "", ticket "5", description "" passes. The monthly, season, annual
            // and lifetime fields may always be left empty.
            if (string.IsNullOrEmpty(spaceHeight) & string.IsNullOrEmpty(ticket) & string.IsNullOrEmpty(description))
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "The Information cannot be empty !");
                return;
            }

            // The values are kept as the trimmed text as typed; nothing here parses them into
            // numbers.
            LocalDataOther.spaceHeight = spaceHeight;
            LocalDataOther.ticketPrice = ticket;
            LocalDataOther.monthlyTicket = monthlyTicket;
            LocalDataOther.seasonTicket = seasonTicket;
            LocalDataOther.anualTicket = anualTicket;
            LocalDataOther.ifetimeTicke = lifetimeTicket;
            LocalDataOther.description = description;
            LocalDataOther.isEnable = isEnable;
        }
        catch (Exception e)
        {
            Debug.Log("ticketSaveOrUpdate  donationSave  errror ! error:"+e);
        }

        // Close runs after the save whether or not it threw. The empty-input return above skips
        // it, so the fields stay open for correction.
        Close();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // The local flags are reset first. The network commands are sent only when a local player
        // with a MirrorPlayer component exists.
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        var player = PlayerRolesMaster.Ins.localPlayer;
        if (player != null && player.GetComponent<MirrorPlayer>() != null)
        {
            var mp = player.GetComponent<MirrorPlayer>();
            mp.CmdSetOtherInteracBool(false);
            mp.CmdSetCanCtrlUserBool(true);
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
