/*
 * A UnityWebRequest certificate handler that accepts the server certificate only when
 * X509Chain.Build succeeds for it under the default chain policy. Unparsable certificate data, or
 * any other exception during the check, returns false.
 */
using UnityEngine.Networking;
using System;
using System.Security.Cryptography.X509Certificates;

public class WebReqSkipCert : CertificateHandler
{
    /// <summary>
    /// 证书验证，校验https证书链
    /// </summary>
    /// <param name="certificateData"></param>
    /// <returns></returns>
    protected override bool ValidateCertificate(byte[] certificateData)
    { 
        try
        {
            using (X509Certificate2 certificate = new X509Certificate2(certificateData))
            using (X509Chain chain = new X509Chain())
            {
                return chain.Build(certificate);
            }
        }
        catch (Exception)
        {
            return false;
        }
    }
}
