/*
 * Calls the game server's integral endpoints for the current user. getPersonalGrade posts to the
 * grade endpoint with the user and session ids in the query string and returns the raw response
 * text. AddIntegralValue hands the action type to ToolMgr, while AddIntegralValue_Old sends the
 * request itself with a JSON body. Both requests carry the same header set and an auth header
 * built by CommonFunction.RSAEncrypt, and server status codes in the response are only logged, not
 * acted on.
 */
using Cysharp.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.WellaRo.ServerResources
{
    public class PersonalGradeResource
    {
        /// <summary>
        /// Returns the response text in every case, including a failed request, so callers must
        /// inspect the JSON themselves; the status checks below only write log lines.
        /// </summary>
        public async Task<string> getPersonalGrade()
        {
            string url = "https://www.calrinia.example/api/v1/game/editor/integral/getUserGrade";
            // Ids are appended without URL encoding, so they must already be safe to place in a
            // query string.
            string uri = url + "?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
            Debugger.Log("getPersonalGrade  serverUrl :" + url + "?userId=" + GameStart.CurrentUserId);
            string requestJson = "";
            // PostWwwForm with an empty string sends a POST with no form fields; the ids travel
            // only in the query.
            using (UnityWebRequest request = UnityWebRequest.PostWwwForm(uri, string.Empty))
            {
                request.certificateHandler = new WebRequestCertHandle();
                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                request.SetRequestHeader("Content-Type", "application/json");
                // Awaiting the operation relies on the UniTask extension from
                // Cysharp.Threading.Tasks; the method resumes when the request ends, whatever its
                // result.
                await request.SendWebRequest();
                // The text is read before the result is checked, so a failed request that has a
                // body still returns that body.
                requestJson = request.downloadHandler.text;
                Debugger.Log("get personal grade  request=====" + request.downloadHandler.text);
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log("get personal grade error: " + request.error);
                }
                else
                {
                    // Matching is a plain substring test, so a status is found only when the JSON
                    // begins with the status key and no whitespace follows the colon.
                    if (requestJson.Contains(@"{""status"":2001"))
                    {
                        Debugger.Log("user not login !error:" + requestJson);
                       
                    }
                    if (requestJson.Contains(@"{""status"":2004"))
                    {
                        Debugger.Log("get personal grade is  error !error:" + requestJson);
                       
                    }
                    if (requestJson.Contains(@"{""status"":2005"))
                    {
                        Debugger.Log("get personal grade is  error !error:" + requestJson);
                    }
                }
            }
            return requestJson;
        }

        /// <summary>
        /// Current entry point; the request itself is made by ToolMgr.
        /// </summary>
        public void AddIntegralValue(string type)
        {
            ToolMgr.Ins.AddIntegralValue(type);
        }
        /// <summary>
        /// Declared async void, so callers cannot await it or observe its exceptions; it sends
        /// userId, sessionId and actionType both in the query string and in a JSON body.
        /// </summary>
        public async void AddIntegralValue_Old(string type)
        {
            Debugger.Log("AddIntegralValue   type:" + type);
            Debugger.Log("AddIntegralValue   GameStart.CurrentUserId:" + GameStart.CurrentUserId);

            // Built by concatenation, with userId unquoted and type inserted as given; for userId
            // 42, session abc and type 2 it gives { "userId": 42,"sessionId": "abc","actionType":
            // "2"  }.
            string jsonParam = "{ \"userId\": " + GameStart.CurrentUserId + "," + "\"sessionId\": \"" + GameStart.SessionId + "\"," + "\"actionType\": \"" + type + "\"" + @"  }";

            string url = "https://www.calrinia.example/api/v1/game/editor/integral/add";
            string uri = url + "?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&actionType=" + type;
            Debugger.Log("AddIntegral  serverUrl :" + url + "   userId:" + GameStart.CurrentUserId + "   actionType:" + type);
            string requestJson = "";
            using (UnityWebRequest request = UnityWebRequest.PostWwwForm(uri, jsonParam))
            {
                request.certificateHandler = new WebRequestCertHandle();
                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                // Replaces the form upload handler that PostWwwForm created, so the body sent is
                // the raw UTF-8 JSON.
                request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(jsonParam));
                request.SetRequestHeader("Content-Type", "application/json");
                await request.SendWebRequest();
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log("login error: " + request.error);
                }
                else
                {
                    requestJson = request.downloadHandler.text;
                    // The 200 prefix also matches 2001, 2004 and 2005, so 2001 is excluded here; a
                    // 2004 or 2005 reply also passes this test and is logged both here and by the
                    // checks below.
                    if (requestJson.Contains(@"{""status"":200") && !requestJson.Contains(@"{""status"":2001"))
                    {
                        requestJson = request.downloadHandler.text;
                        Debugger.Log("requestJson=====" + requestJson);

                    }
                    if (requestJson.Contains(@"{""status"":2004"))
                    {
                        Debugger.Log("Add integral value is  error !error:" + requestJson);
                    }
                    if (requestJson.Contains(@"{""status"":2005"))
                    {
                        Debugger.Log("Add integral value is  error !error:" + requestJson);
                    }
                }
            }
        }

        #region webserver
        /// <summary>
        /// Certificate validation callback that accepts a server certificate only when the SSL
        /// policy reports no errors.
        /// </summary>
        private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            return errors == System.Net.Security.SslPolicyErrors.None;
        }
        #endregion
    }
}
