/*
 * Shows one saved address as a selectable toggle row and deletes it on request. Init sets the
 * label, stores the uuid in guidValue and joins the parent's ToggleGroup. The delete button calls
 * deleteAddress, which posts that uuid with the current user and session ids to the server, logs
 * the reply, drops the uuid from Constant.addressClipDict and destroys the row.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Net.Security;


public class UIAddressToggle : MonoBehaviour
{

    public Toggle toggle;
    public Text textValue;
    public string guidValue;
    public Button btnDeleteAddress;

    public void Awake()
    {
        
        // The listener is added once here, so deleteAddress uses whatever guidValue the latest
        // Init call set.
        btnDeleteAddress.onClick.AddListener(() =>
        {
            deleteAddress();
        });


    }

    public void Init(string text,string guid)
    {

        textValue.text = text;
        guidValue = guid;

        // Rows under the same parent share its ToggleGroup, so at most one address is on at a
        // time; if the parent has no ToggleGroup, group is null and the toggle works alone.
        toggle.group = transform.parent.GetComponent<ToggleGroup>();

    }


    void deleteAddress()
    {
        string url = "https://www.app.example/api/v1/game/mailing/client/delete?userId="
            + GameStart.CurrentUserId + "&sessionId=" + 
            GameStart.SessionId + "&uuid=" + guidValue;



        Debugger.Log("deleteAddress  serverUrl :" + url);

        string requestJson = "";
        try
        {
            string serverUrl = url;
            // ServicePointManager settings are static, so the protocol list and the certificate
            // callback apply to every later HttpWebRequest in the process, not just this one.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls
                | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            // GetResponse blocks the calling thread until the server answers or the request fails.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(serverUrl);
            request.Method = "POST";
            request.ContentType = "application/json";
            //获取响应
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // 获取请求结果
            string encoding = response.ContentEncoding;
            // An empty Content-Encoding header falls back to UTF-8 for reading the body.
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8"; //默认编码  
            }
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding));
            requestJson = reader.ReadToEnd();

        }
        catch (Exception ex)
        {
            Debugger.Log(" deleteAddress error:ex!" + ex.ToString());
        }
        Debugger.Log(" deleteAddress requestJosn:" + requestJson);
        // A failed request leaves requestJson empty, so data becomes "" and no parsing is tried.
        string data = string.IsNullOrEmpty(requestJson) ? "" : JObject.Parse(requestJson)["data"].ToString();

        // The local entry is removed and the row destroyed whether or not the server call
        // succeeded.
        if (Constant.addressClipDict.ContainsKey(guidValue))
        {
            Constant.addressClipDict.Remove(guidValue);
        }


        Destroy(gameObject);
    }



    /// <summary>
    /// The server certificate is accepted only when the TLS handshake reported no policy errors.
    /// </summary>
    bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }

}
