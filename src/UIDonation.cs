/*
 * Collects a donation's name, fund target, end time, description, type and enabled flag, and on
 * submit copies them into LocalDataOther static fields before closing. In Awake it fills the type
 * dropdown from a web service, using a synchronous POST whose JSON data array supplies one option
 * name per entry. If the request or parsing fails, it falls back to a fixed list of six types.
 * donationType holds the 1-based index of the selected option as a string. Disabling the window
 * restores the local and networked interaction flags.
 */
using DG.Tweening;
using MS;
using NWH.Common.SceneManagement;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.IO;
using System.Text;
using Mapbox.Json.Linq;
using System.Collections.Generic;


/// <summary>
///  捐赠管理2D界面
/// </summary>
[RequireComponent(typeof(InputField))]
public class UIDonation : UIBase
{
    public InputField txtName;
    public InputField txtRaiseFund;
    public InputField txtEndTime;
    public InputField txtDescription;
    public Dropdown donationDropdown;
    public Toggle isEnableToggle;

    public Button btnClose;
    public Button btnSubmit;

    /// <summary>
    /// 1-based index of the chosen type as text; the initial "1" matches the first option.
    /// </summary>
    private string donationType = "1";



    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Blocks Awake until the HTTP request returns or fails.
        getDonationType();

        // 绑定变化事件
        donationDropdown.onValueChanged.AddListener(OnDonationValueChanged);

        btnClose.onClick.AddListener(() =>
        {
            Debugger.Log("UIDonation  btnClose  !");
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
            
        });

        btnSubmit.onClick.AddListener(() =>
        {
            Debugger.Log("UIDonation  btnSubmit  !");
            AudioMgr.Ins.PlayClickAudio();
            donationSaveOrUpdate();
        });

    }


    public void OnDonationValueChanged(int value)
    {
        Debugger.Log("donationDropdown value: " + value);
        donationType = donationDropdown.options[value].text;
        Debugger.Log("donationDropdown option: " + donationDropdown.options[value].text);
        // Only this assignment remains, so selecting value 2 stores "3".
        donationType = (value + 1).ToString();
    }


    /// <summary> 捐赠信息保存到本地数据(更新或添加)
    /// 
    /// </summary>
    public void donationSaveOrUpdate()
    {
        try
        {
            Debugger.Log("UIDonationControl  donationSave  start !");
            string name = txtName.text.Trim();
            string raiseFund = txtRaiseFund.text.Trim();
            string endTime = txtEndTime.text.Trim();
            string description = txtDescription.text.Trim();
            bool isEnable = false;
            if (isEnableToggle.isOn)
            {
                isEnable = true;
            }

            Debugger.Log("UIDonationControl  donationSave  name :" + name + " raiseFund:" + raiseFund + " endTime:" + endTime
              + " description:" + description + " isEnable:" + isEnable + " donationType:" + donationType);
            // All four text fields must be non-blank after trimming; otherwise a tip opens and the
            // window stays open.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(raiseFund) || string.IsNullOrEmpty(endTime)
                || string.IsNullOrEmpty(description)
                )
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "The Information cannot be empty !");
                return;
            }

            LocalDataOther.donationName = name;
            LocalDataOther.donationType = donationType;
            LocalDataOther.raiseFundOfDonation = raiseFund;
            LocalDataOther.validTimeOfDonation = endTime;
            // The end time text goes into both the valid-time and valid-month fields.
            LocalDataOther.validMonthOfDonation = endTime;
            LocalDataOther.descriptionOfDonation = description;
            LocalDataOther.isEnableOfDonation = isEnable;
        }
        catch (Exception ex)
        {
            // Any exception is only logged, and the window still closes below.
            Debugger.Log("UIDonationControl  donationSave  errror ! error:" + ex);
        }

         Close();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Restores the local flags, then sends the same values through the player's commands; that
        // step is skipped when there is no local player or MirrorPlayer.
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (player != null)
        {
            if (player.GetComponent<MirrorPlayer>() != null)
            {
                MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(false);
                mirrorPlayer.CmdSetCanCtrlUserBool(true);
            }
        }
    }

    private void getDonationType()
    {
        string baseUrl = "https://donate-service.example/api/v1/game/donate/client/list/donateType?userId=" + GameStart.CurrentUserId;
        string serverUrl = baseUrl + "&sessionId=" + GameStart.SessionId;
        // The logged URL leaves out the session id that the request itself carries.
        Debugger.Log("getDonationType  serverUrl :" + baseUrl);

        List<string> donationTypes = new List<string>();
        List<Sprite> donationIcons = new List<Sprite>();
        // Options are cleared before the request, so they stay empty until parsing or the fallback
        // adds entries.
        donationDropdown.options.Clear();
        string resJson = "";
        try
        {
            string url = serverUrl;
            // These settings on ServicePointManager are static, so they apply to every later
            // request in the process, not just this one.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string encoding = response.ContentEncoding;
            // A missing or empty encoding header falls back to UTF-8.
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8"; //默认编码   
            }
            resJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
        }
        catch (Exception ex)
        {
            Debugger.Log(" getDonationType error:ex!" + ex.ToString());
        }

        Debugger.Log(" getDonationType requestJosn:" + resJson);


        try
        {
            // Expects a top-level data field holding an array whose elements have a name. An empty
            // resJson from a failed request, or a missing field, throws here and sends control to
            // the fallback list.
            string datas = JObject.Parse(resJson)["data"].ToString();
            if (!string.IsNullOrEmpty(datas))
            {
                JArray array = JArray.Parse(datas);
                Debugger.Log(" getDonationType State count:" + array.Count);

                foreach (JObject modelJob in array)
                {
                    Debugger.Log(" getDonationType modelJob:" + modelJob);
                    string donationTypeName = modelJob["name"].ToString();

                    donationTypes.Add(donationTypeName); // 显示下拉选项文字

                    Dropdown.OptionData option = new Dropdown.OptionData();
                    option.text = donationTypeName; // 下拉菜单中显示的文字
                    donationDropdown.options.Add(option);

                    Debugger.Log("getDonationType  displayName :" + donationTypeName);
                }

            }
        }
        catch (Exception ex)
        {
            // The fallback clears and replaces any options added before the failure.
            initDonationType();
            Debugger.Log(" getDonationType error:ex!" + ex.ToString());
        }

    }

    private void initDonationType()
    {
        List<string> donationTypes = new List<string>();
        
        donationTypes.Add("Charity");
        donationTypes.Add("Environment");
        donationTypes.Add("Animal Welfare");
        donationTypes.Add("Organization");
        donationTypes.Add("Emergency or Disaster Relief");
        donationTypes.Add("Scholarships and Grants");

        
        donationDropdown.options.Clear();
        // 遍历字符数组
        foreach (string model in donationTypes)
        {
            Debugger.Log(" initDonationType model:" + model);
           
            // 显示的文字
            string displayName = model;


            Dropdown.OptionData option = new Dropdown.OptionData();
            option.text = displayName; // 下拉菜单中显示的文字
            donationDropdown.options.Add(option);

            Debugger.Log("initDonationType  displayName :" + displayName);
        }
    }

    private bool CheckValidationResult(System.Object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
    {
        // Accepts the certificate only when the platform reported no SSL policy errors.
        return errors == System.Net.Security.SslPolicyErrors.None;
    }

    void Start()
    {
    }

    /// <summary>
    /// Rewrites a parseable date in yyyy-MM-dd form with zero-padded month and day; empty or
    /// unparseable input clears the field.
    /// </summary>
    void OnEndEdit(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            txtEndTime.text = "";
            return;
        }

        // 检查是否是合法日期
        if (DateTime.TryParse(text, out DateTime result))
        {
            txtEndTime.text = result.ToString("yyyy-MM-dd");
        }
        else
        {
            txtEndTime.text = "";
        }
    }

    // 限制输入只能是数字和日期分隔符
    char OnValidateInput(string text, int charIndex, char addedChar)
    {
        // Only digits and '/' pass; returning '\0' makes the input field drop the character.
        if (char.IsDigit(addedChar) || addedChar == '/')
        {
            return addedChar;
        }
        else
        {
            return '\0'; // 丢弃非法字符
        }
    }

    // 获取输入的日期
    public DateTime GetDate()
    {
        // Empty or unparseable text yields DateTime.MinValue, which callers can test for.
        if (DateTime.TryParse(txtEndTime.text, out DateTime result))
        {
            return result;
        }

        return DateTime.MinValue;
    }

    private void Update()
    {
    }
}
