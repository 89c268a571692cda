/*
 * Fetches the NFTs owned by the connected MetaMask wallet from the OpenSea v2 API on the matic
 * chain and parses the JSON into a CalriNiaNFTCollection. The result is cached in NetData and
 * passed to whichever of two UI panels is currently open. Each time the component is enabled it
 * starts a new fetch and turns off the controller's result modal; disabling it turns the modal
 * back on. A second path reads ERC721 ownership on-chain, or takes stored ERC1155 token ids, and
 * spawns an NFTPanel prefab for each token while a dotted "Loading" label animates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using evm.net;
using MetaMask.Contracts;
using MetaMask.Unity.Contracts;
using MetaMask.Unity.Utils;
using MetaMask.Unity;
using MetaMask.Unity.Samples;

using MS;
using System.Linq;

public class CalriNiaNFTList : MonoBehaviour
{

    /// <summary>
    /// Static handle assigned in Awake, so it points to the most recently awakened instance.
    /// </summary>
    public static CalriNiaNFTList Ins;

    public MetaMaskUIController _controller;
    public MetaMask.Unity.MetaMaskUnity _metaMask;

    // Our token list used within this example
    public List<ScriptableERC721> tokens = new List<ScriptableERC721>();
    public List<MSERC1155> tokens1155 = new List<MSERC1155>();

    public bool tokensERC1155;

    public GameObject nftPrefab;
    public GameObject tokenListTransform;
    public TextMeshProUGUI loadingText;

    public bool IsLoading { get; private set; }

    /// <summary>
    /// Sent as the x-api-key header on every OpenSea request made by GetNFTContracts.
    /// </summary>
    String OpenSeaAPIKey = "YOUR_OPENSEA_API_KEY";


    void Awake()
    {
        Ins = this;
    }

    private void OnEnable()
    {

        // Unity runs Awake before OnEnable, so Ins is already set when this fetch starts.
        LoadNFTContracts(LoadNFTContractsCallBack);
        _controller.enableResultModal = false;
    }

    /// <summary>
    /// A null collection is ignored. currUIType is compared against two different values, so at
    /// most one panel is updated per call, and only if that panel exists and is active.
    /// </summary>
    private void LoadNFTContractsCallBack(CalriNiaNFTCollection calriNiaNFTCollection)
    {
        if (calriNiaNFTCollection == null) return;
        // 判断当前UISetSpaceInfo是否打开了,如果打开上传
        if (LocalData.currUIType == UIType.UISetSpaceInfo
            && UIMgr.Ins.GetUI<UISetSpaceInfo>() != null
            && UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
        {
            UIMgr.Ins.GetUI<UISetSpaceInfo>().UpdateArtNFTPictItems(calriNiaNFTCollection);
        }
        if (LocalData.currUIType == UIType.UIObjectModule
            && UIMgr.Ins.GetUI<UIObjectModule>() != null
            && UIMgr.Ins.GetUI<UIObjectModule>().gameObject.activeSelf)
        {
            UIMgr.Ins.GetUI<UIObjectModule>().UpdateObjectNFTPictItems(calriNiaNFTCollection);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The request uses the wallet's ConnectedAddress in the URL path and runs as a coroutine, so
    /// this method returns before any response arrives.
    /// </summary>
    public void LoadNFTContracts(Action<CalriNiaNFTCollection> LoadNFTContractsCallBack)
    {
        // Call without queries
        string reqUrl = "https://api.opensea.io/api/v2/chain/matic/account/" + this._metaMask.Wallet.ConnectedAddress + "/nfts";
        Debugger.Log("reqUrl==========" + reqUrl);

        StartCoroutine(GetNFTContracts(reqUrl, LoadNFTContractsCallBack));

    }

    /// <summary>
    /// The callback is invoked only when the request succeeds and the response parses. Every
    /// failure path ends the MetaMask session instead of calling back.
    /// </summary>
    public IEnumerator GetNFTContracts(string nftContractsReqUrl, Action<CalriNiaNFTCollection> LoadNFTContractsCallBack)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(nftContractsReqUrl))
        {
            request.SetRequestHeader("x-api-key", OpenSeaAPIKey);
            request.SetRequestHeader("accept", "application/json");

            yield return request.SendWebRequest();
            // 连接的是否成功
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("request.error==========" + request.error);
                MetaMaskController.Ins.EndSession();
            }
            else
            {
                string resp = request.downloadHandler.text;
                Debugger.Log("GeNFTContracts resp==========" + resp);

                //把传递的字符串变成json数据
                try
                {
                    //把json数据变成object组装成对象 
                    CalriNiaNFTCollection models = JsonUtility.FromJson<CalriNiaNFTCollection>(resp);
                    Debugger.Log("modles.nfts.Count88888888888888888888888888" + models.nfts.Count);
                    if (models.nfts.Count > 0)
                    {
                        Debugger.Log("99999999999999999999999999999999999" + models.nfts[0].OpenSeaNFTBuyUrl);
                    }

                    // The collection is cached before the callback runs, so UI handlers can read
                    // NetData as well as the argument.
                    NetData.calriNiaNFTCollection = models;

                    LoadNFTContractsCallBack(NetData.calriNiaNFTCollection);
                }
                catch (Exception ex)
                {
                    Debugger.LogException(ex);
                    Debugger.Log("ex==========" + ex);
                    // The try block also covers the callback, so an exception thrown inside a UI
                    // update handler ends the session here too.
                    MetaMaskController.Ins.EndSession();
                }
            }
        }
    }

    private void OnDisable()
    {
        _controller.enableResultModal = true;
    }

    private IEnumerator LoadData(ScriptableERC721 token)
    {
        // Wait until we finish loading the NFT things
        yield return new WaitForTask<bool>(LoadNFT(token));
    }

    private void LoadData1155(MSERC1155 token)
    {

        LoadNFT1155(token);
    }

    /// <summary>
    /// Clears the previous panels under the list, then starts one coroutine per ERC721 contract.
    /// These coroutines run side by side, so panels can appear in any order across contracts.
    /// </summary>
    private void LoadData()
    {
        IsLoading = true;

        // Destroy the previous items
        foreach (Transform child in tokenListTransform.transform)
        {
            Destroy(child.gameObject);
        }

        // Show our loader if we've set one
        StartCoroutine(LoadingText());

        // Load each token individually
        foreach (var token in tokens)
        {
            StartCoroutine(LoadData(token));
        }

        IsLoading = false;

    }

    private void LoadData1155()
    {
        IsLoading = true;

        // Destroy the previous items
        foreach (Transform child in tokenListTransform.transform)
        {
            Destroy(child.gameObject);
        }

        // Show our loader if we've set one
        StartCoroutine(LoadingText());

        Debugger.Log("111111111111111111：LoadData1155");
        // Load each token individually
        foreach (var token in tokens1155)
        {
            LoadData1155(token);
        }

        IsLoading = false;

    }

    /// <summary>
    /// Asks the contract for the account's balance and walks the owner's token indices from 0 to
    /// balance minus 1. For example, a balance of 3 reads indices 0, 1 and 2 and spawns three
    /// panels. Each token's URI is fetched only so it can be logged.
    /// </summary>
    private async Task<bool> LoadNFT(ScriptableERC721 nft)
    {

        // This path reads SelectedAddress, whereas the OpenSea request uses ConnectedAddress.
        var account = _metaMask.Wallet.SelectedAddress;

        // Grab our balance of our example collection
        BigInteger balance = await nft.BalanceOf(account);

        // Loop through grabbing an asset by index of that owned wallet
        for (var i = 0; i < balance; ++i)
        {
            var tokenId = await nft.TokenOfOwnerByIndex(account, i);
            string tokenUri = await nft.TokenURI(tokenId);
            Debugger.Log("TokenURI:" + tokenUri + ",contract addr:" + nft.Address);
            SpawnToken(nft, tokenId);
        }
        return true;
    }

    private bool LoadNFT1155(MSERC1155 nft)
    {

        var account = _metaMask.Wallet.SelectedAddress;
        Debugger.Log("3333333333333333333333333333：" + nft.tokenId);
        // BigInteger.Parse throws a FormatException if tokenId is not a decimal integer string.
        SpawnToken(nft, BigInteger.Parse(nft.tokenId));
        return true;
    }


    /// <summary>
    /// Reuses the NFTPanel on the prefab if one exists, otherwise adds a new one. IsERC721 comes
    /// from the component-wide tokensERC1155 flag rather than from each token's own type.
    /// </summary>
    private void SpawnToken(IContract nft, BigInteger id)
    {


        Debugger.Log("111111111111111111:" + id.ToString());
        var go = Instantiate(nftPrefab, tokenListTransform.transform);
        var panel = go.GetComponent<NFTPanel>();
        if (panel == null)
        {
            panel = go.AddComponent<NFTPanel>();
        }

        panel.CurrentNFT = (ERC721)nft;
        panel.TokenId = id;
        panel.IsERC721 = !tokensERC1155;
    }

    private IEnumerator LoadingText()
    {
        // With no label assigned there is nothing to animate, so the coroutine ends at once.
        if (loadingText == null)
        {
            yield break;
        }

        loadingText.gameObject.SetActive(true);

        var ogText = "Loading";
        var dots = 0u;

        while (IsLoading)
        {
            // 0 1 2
            // Loading .
            // Loading ..
            // Loading ...
            if (++dots >= 5)
            {
                dots = 0;
            }

            loadingText.text = ogText + ".".RepeatLinq(dots);

            yield return new WaitForSeconds(0.5f);
        }

        // The label is hidden on the first check after IsLoading becomes false.
        loadingText.gameObject.SetActive(false);
    }

}
