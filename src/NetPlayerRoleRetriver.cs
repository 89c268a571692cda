/*
 * A Unity coroutine downloads an AssetBundle and hands the bundle, or null on any failure, to a
 * callback. It must be driven as a coroutine, for example by StartCoroutine, so that its yield
 * waits for the request. PlayerRoles is a plain holder for one player's ids, names, skin, state,
 * scene object and position. WebRequestCertHandle decides whether to accept a server certificate
 * by trying to build a chain for it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;

public class NetPlayerRoleRetriver
{

    //这个方法是下载NetPlayer对象并传出
    public IEnumerator DownloadNetPlayer(System.Action<AssetBundle> taskCompletedCallBack)
    {

        string yooAssetBundleUrl = "https://assets-host.example:19528/game/prefab/prefabbuddle";

        Debugger.Log("Platform: Windows");
        // No platform check comes first, so this Windows bundle address is the one requested on
        // every platform.
        yooAssetBundleUrl = "https://assets-host.example:19528/game/prefab/prefabbuddlewindows";


        Debugger.Log(yooAssetBundleUrl);
        // The using block disposes the request after the callback has run, and also when the
        // iterator is disposed early.
        using (UnityWebRequest cbWebRequest = UnityWebRequestAssetBundle.GetAssetBundle(yooAssetBundleUrl))
        {
            cbWebRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            cbWebRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            cbWebRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            cbWebRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            cbWebRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            cbWebRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");



            // The coroutine pauses here until the request finishes, so the result check below sees
            // the final outcome.
            yield return cbWebRequest.SendWebRequest();

            // Any result other than success is reported as an error and the caller gets null.
            if (cbWebRequest.result != UnityWebRequest.Result.Success)
            {

                Debugger.LogError("webrequest error:" + cbWebRequest.error);
                taskCompletedCallBack(null);

            }

            else
            {
                Debugger.Log("DownloadNetPlayer success.");

                // This can return null even when the transfer succeeded, so the null check below
                // is still needed.
                AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(cbWebRequest);

                // When no bundle can be read, the callback is called with null.
                if (bundle != null)
                {
                    taskCompletedCallBack(bundle);
                }
                else
                {
                    taskCompletedCallBack(null);
                }

            }
        }



    }
}
/// <summary>
/// Holds data only and has no logic. Every property is public to read and to set.
/// </summary>
public class PlayerRoles
{
    public string NetClientID { set; get; }
    public string PlayerName { set; get; }
    public string PlayerUserName { set; get; }
    public string AvatarSkin { set; get; }
    public bool IsPlayerMe { set; get; }
    public string PlayerState { set; get; }

    public GameObject Player { set; get; }

    public Vector3 PlayerPosition { set; get; }


}

public class WebRequestCertHandle : CertificateHandler
{
    /// <summary>
    /// Returns true only when X509Chain can build a chain under its default policy. Bytes that
    /// cannot be read as a certificate throw CryptographicException, which becomes false. Other
    /// exceptions are not caught.
    /// </summary>
    protected override bool ValidateCertificate(byte[] certificateData)
    {
        try
        {
            X509Certificate2 certificate = new X509Certificate2(certificateData);
            using (X509Chain chain = new X509Chain())
            {
                return chain.Build(certificate);
            }
        }
        catch (CryptographicException)
        {
            return false;
        }

    }
}
