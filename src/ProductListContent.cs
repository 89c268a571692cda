using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using YooAsset;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;

/// <summary>
/// Builds cart rows from MusicItem prefabs, with MusicModel fields used as cart fields.
/// </summary>
public class ProductListContent : MonoBehaviour
{
    public ToggleGroup toggleGroup;

    public List<string> productIdList = new List<string>();

    /// <summary>
    /// Old rows are destroyed on every enable so the list does not duplicate; Destroy is deferred,
    /// so childCount stays stable during the loop.
    /// </summary>
    private void OnEnable()
    {
        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
                Destroy(transform.GetChild(i).gameObject);
        }
        productIdList.Clear();
    }

    public void CreateUIProductListItem(List<MusicModel> musicModel)
    {
        StartCoroutine(IELoadUIMusicsListItems(musicModel));
    }

    IEnumerator IELoadUIMusicsListItems(List<MusicModel> musicModels)
    {
        // The short wait lets the children destroyed in OnEnable go before new rows are added.
        yield return new WaitForSeconds(.01f);
        if (musicModels.Count > 0)
        {
            var musicItemName = "MusicItem";
            GameObject itemElement = null;
            var assets2DsDict = MS.AssetMgr.Ins.assetObjsDict;
            for (int i = 0; i < musicModels.Count; i++)
            {
                // The prefab is loaded once through YooAsset and cached in the shared asset
                // dictionary; it is checked again after the await in case another load added it.
                if (assets2DsDict.ContainsKey(musicItemName))
                {
                    itemElement = Instantiate(assets2DsDict[musicItemName] as GameObject);

                    itemElement.name = musicItemName;
                }
                else
                {
                    var request = YooAssets.LoadAssetAsync<GameObject>(musicItemName);
                    yield return request;
                    if (!assets2DsDict.ContainsKey(musicItemName))
                    {
                        assets2DsDict.Add(musicItemName, request.AssetObject);
                    }
                    itemElement = Instantiate(request.AssetObject as GameObject);
                    itemElement.name = request.AssetObject.name;
                }
                //设置每一个游戏物体的父物体为正在生成的混音列表
                itemElement.transform.SetParent(this.transform, false);
                //老版本和新版本设置UIItem大小的接口不同
                itemElement.transform.localScale = Vector3.one;
                itemElement.GetComponent<MusicItem>().SetMusicItemInfo(musicModels[i]);
                // productIdList is cleared with the rows in OnEnable.
                productIdList.Add(musicModels[i].MusicId);
            }
        }
    }

    public void AddMusicsListItem()
    {
    }

    /// <summary>
    /// This is a synchronous POST to the cart list; it returns the raw "data" string, or empty on
    /// failure, and starts building rows as a side effect.
    /// </summary>
    public string getShoppingCartList()
    {
        var url = "https://www.metaspace.example/api/v1" + "/shopping/cart/list" + "?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("getShoppingCartList  serverUrl :" + url.Split('?')[0]);
        string requestJson = "";
        try
        {
            string serverUrl = url;
            ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
            System.Net.HttpWebRequest mycmd = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(serverUrl);

            mycmd.Method = "POST";

            mycmd.ContentType = "application/json";

            using (System.Net.HttpWebResponse result = (System.Net.HttpWebResponse)mycmd.GetResponse())
            {
                string charset = result.ContentEncoding;
                if (charset == null || charset.Length < 1)
                    charset = "UTF-8";
                using (System.IO.StreamReader reader = new System.IO.StreamReader(result.GetResponseStream(), Encoding.GetEncoding(charset)))
                    requestJson = reader.ReadToEnd();
            }
        }
        catch (System.Exception ex)
        {
            Debugger.Log(" getShoppingCartList error:ex!" + ex.ToString());
        }
        Debugger.Log(" getShoppingCartList requestJosn:" + requestJson);

        if (string.IsNullOrEmpty(requestJson))
            return requestJson;

        //把返回的JSON转成对象
        var data = JObject.Parse(requestJson)["data"]?.ToString() ?? "";
        List<MusicModel> musicModels = new List<MusicModel>();
        if (!string.IsNullOrEmpty(data))
        {
            var jArray = JArray.Parse(data);
            foreach (JToken token in jArray)
            {
                var completeElement = (JObject)token;
                Debugger.Log(" getShoppingCartList productName:" + completeElement["productName"].ToString());
                Debugger.Log(" getShoppingCartList productId:" + completeElement["productId"].ToString());
                Debugger.Log(" getShoppingCartList amount:" + completeElement["amount"].ToString());
                MusicModel musicModel = new MusicModel();

                musicModel.MusicName = completeElement["productName"].ToString();
                // Each row maps productName to MusicName, amount to MusicLength and productId to
                // MusicId.
                musicModel.MusicLength = completeElement["amount"].ToString();
                musicModel.MusicId = completeElement["productId"].ToString();
                musicModels.Add(musicModel);
            }
        }

        StartCoroutine(IELoadUIMusicsListItems(musicModels));

        Debugger.Log(" getShoppingCartList data:" + data);
        return data;
    }

    private bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
    {
        return errors == System.Net.Security.SslPolicyErrors.None;
    }

}

#if false // MusicModel is built once, in ServerData.cs
/// <summary>
/// A row model shared by music and cart lists; the cart uses only the id, name and length fields.
/// </summary>
public class MusicModel
{
    public string MusicId;
    public string MusicName;
    public string MusicLength;
    public string MusicURL;
    public string MusicPicURL;
}
#endif
