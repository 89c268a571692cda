/*
 * Synchronous HTTP helpers for the image service at ImageConstants.serviceUrl and for sending a
 * broadcast over the game's WebSocket. Uploads stream a local file into a hand-built multipart
 * body; check and query send GET requests through RestSharp with the caller's text as the query
 * string; GetRestful posts a JSON body to any URL. Every call blocks the calling thread until the
 * reply is read, and most failures are logged or swallowed, giving "" instead of an exception.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using RestSharp;
using UnityEngine;


public class WebServiceApplication
{

    /// <summary>
    /// imageUrl is a local file path read with FileStream, sent as form field "image" with type
    /// image/jpeg next to the given fields; returns the server's text, or "" if the response fails.
    /// </summary>
    public string UploadImage(string imageUrl, NameValueCollection nameValueCollection)
    {
        string ret = null;
        // Server base comes from ImageConstants.serviceUrl; the path is appended without checking
        // for a trailing slash.
        string url = ImageConstants.serviceUrl + "/api/v1/upload/image";
        Debugger.Log("UploadImage    ! url:" + url + " imageUrl:" + imageUrl);

        ret = this.HttpUploadFile(url, imageUrl, "image", "image/jpeg", nameValueCollection);
        return ret;
    }

    /// <summary>
    /// Same multipart layout as TestWebglImage.HttpUploadFile, but the file is copied into the
    /// request in 4096-byte chunks, so it is never held whole in memory.
    /// </summary>
    public string HttpUploadFile(string url, string filePath, string paramName, string contentType,
       NameValueCollection nameValueCollection)
    {
        string result = "";
        string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
        byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

        HttpWebRequest webrequest = (HttpWebRequest)HttpWebRequest.Create(url);
        webrequest.ContentType = "multipart/form-data; boundary=" + boundary;
        webrequest.Method = "POST";
        webrequest.KeepAlive = true;
        webrequest.Credentials = System.Net.CredentialCache.DefaultCredentials;

        Stream stream = webrequest.GetRequestStream();

        string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";

        foreach (string key in nameValueCollection.Keys)
        {
            stream.Write(boundarybytes, 0, boundarybytes.Length);
            string formitem = string.Format(formdataTemplate, key, nameValueCollection[key]);
            byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
            stream.Write(formitembytes, 0, formitembytes.Length);
        }
        stream.Write(boundarybytes, 0, boundarybytes.Length);

        string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";

        //获取文件的名字
        string filename = "";
        try
        {
            // If Path.GetFileName throws, the part is sent with an empty filename.
            filename = Path.GetFileName(filePath);
        }
        catch(Exception e)
        {
        }


        string header = string.Format(headerTemplate, paramName, filename, contentType);
        byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
        stream.Write(headerbytes, 0, headerbytes.Length);

        FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        byte[] buffer = new byte[4096];
        int bytesRead = 0;
        // Read returns 0 only at end of file; writing bytesRead keeps the last partial chunk from
        // being padded.
        while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
        {
            stream.Write(buffer, 0, bytesRead);
        }
        fileStream.Close();

        byte[] boundarys = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
        stream.Write(boundarys, 0, boundarys.Length);

        stream.Close();

        WebResponse response = null;
        try
        {
            response = webrequest.GetResponse();
            Stream s = response.GetResponseStream();
            StreamReader sr = new StreamReader(s);

            result = sr.ReadToEnd();
            Debugger.Log("HttpUploadFile  end  ! result:" + result);
        }
        catch (System.Exception ex)
        {
            // Only errors from the response are caught here; failures opening the file or writing
            // the request reach the caller.
            Debugger.Log("HttpUploadFile  error  ! error:" + ex.ToString());
            if (response != null)
            {
                response.Close();
                response = null;
            }
        }
        finally
        {
            if (response != null)
            {
                response.Close();
            }
            webrequest = null;
        }
        return result;
    }

    /// <summary>
    /// jsonParam is appended as is after "?", so it must already be an encoded query string such as
    /// id=5&amp;userId=7; returns the body, or "" on an exception.
    /// </summary>
    public string checkImage(string jsonParam)
    {
        var result = "";
        try
        {
            string url = ImageConstants.serviceUrl + "/api/v1/upload/image/check";
            string allurl = url + "?" + jsonParam;
            Debugger.Log("WebServiceApplication checkImage  !jsonParam:" + allurl);
            result = getcheckImage(allurl);
        }catch(Exception e )
        {

        }


        return result;
    }

    /// <summary>
    /// Same as checkImage against the query path; RestRequest with no method given sends a GET.
    /// </summary>
    public string getCurrentImage(string jsonParam)
    {
        var result = "";
        try
        {
            string url = ImageConstants.serviceUrl + "/api/v1/upload/image/query";
            string allurl = url + "?" + jsonParam;
            Debugger.Log("WebServiceApplication checkImage  !jsonParam:" + allurl);
            var client = new RestClient(allurl);

            var request = new RestRequest();

            IRestResponse response = client.Execute(request);


            result = response.Content;
        }catch(Exception e) { }
        return result;

    }

    /// <summary>
    /// Posts a fixed JSON body to a fixed external endpoint and only logs the reply; every error is
    /// swallowed.
    /// </summary>
    public void send()
    {
        try
        {
            HttpWebRequest httpWebRequest = WebRequest.Create("https://api.baidu.com/json/sms/v3/AccountService/getAccountInfo") as HttpWebRequest;
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            string jsonStr = "{\n\"userId\": {\n\"token\": \"TOKEN_PLACEHOLDER\",\n\"username\": \"demo_user\",\n\"password\": \"PASSWORD_PLACEHOLDER\",\n\"action\": \"\"\n},\n\"body\": {}\n}";

            var data = Encoding.UTF8.GetBytes(jsonStr.ToString());
            httpWebRequest.ContentLength = data.Length;
            using (Stream reqStream = httpWebRequest.GetRequestStream())
            {
                //发送请求
                reqStream.Write(data, 0, data.Length);
            }

            using (HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse)
            {
                //获取响应内容
                Debugger.Log(new StreamReader(httpWebResponse.GetResponseStream()).ReadToEnd());
            }
        }
        catch(Exception e)
        {

        }
    }


    // WebMethod  
    private string getcheckImage(string serverUrl)
    {
        // Returns whatever Content the response holds, or "" if Execute throws.
        string requestJson = "";
        try
        {
            Debugger.Log(" getcheckImage start !  serverUrl:" + serverUrl);
            var client = new RestClient(serverUrl);

            var request = new RestRequest();

            IRestResponse response = client.Execute(request);


            requestJson = response.Content;
        }
        catch (Exception ex)
        {
            Debugger.Log(" getcheckImage error:ex!" + ex.ToString());
        }

        Debugger.Log(" getcheckImage end !  requestJosn:" + requestJson);
        return requestJson;
    }
    
    
    /// <summary>
    /// Posts jsonParam as a UTF-8 JSON body to url and returns the reply text.
    /// </summary>
    public string GetRestful(string jsonParam,string url)
    {
        Debugger.Log("WebServiceApplication GetRestful start   ! ");
        try
        {
            //创建Web访问对象
            HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;

            httpWebRequest.Method = "post"; // for 'Get' , stop this line
            httpWebRequest.ContentType = "application/json";

            string jsonStr = jsonParam;

            var data = Encoding.UTF8.GetBytes(jsonStr.ToString());
            // ContentLength counts bytes, not characters: "é" is one character but two UTF-8
            // bytes.
            httpWebRequest.ContentLength = data.Length;
            using (Stream reqStream = httpWebRequest.GetRequestStream())
            {
                //发送请求
                reqStream.Write(data, 0, data.Length);
            }

            string resultData = string.Empty;
            using (HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse)
            {
                //获取响应内容
                resultData = new StreamReader(httpWebResponse.GetResponseStream()).ReadToEnd();
                Debugger.Log("WebServiceApplication GetRestful end! json:" + resultData);
            }
            return resultData;
        }
        catch(Exception e)
        {
            Debugger.Log("WebServiceApplication GetRestful error ! error:" + e.ToString());
            // On failure the exception text is returned in place of a body, so callers get a
            // string either way.
            return e.ToString();
        }

    }




    /// <summary>
    /// WebSocket  发送消息
    /// </summary>
    /// <param name="info"></param>
    public void SendInfoWebSocket(string info)
    {

        try
        {
            // The controller is marked as an initialized user with the current user id before
            // sending; info is wrapped in a BroadCastMsg CommandMessage and sent as JSON.
            var netCtrl = GameStart.getNetworkingController();
            netCtrl.IsInitUser = true;
            netCtrl.id = GameStart.CurrentUserId;

            var msg = new CommandMessage();
            msg.cmd = PlayerCMD.BroadCastMsg;
            msg.val = info;
            msg.id = GameStart.CurrentUserId;
            var msgStr = JsonUtility.ToJson(msg);
            Debugger.Log("SendInfoWebSocket msgStr! msgStr" + msgStr);
            netCtrl.SendMsg(msgStr);
        }
        catch (Exception e)
        {
            Debugger.Log(" SendInfoWebSocket  error ! error:" + e.ToString());
        }
    }
}
