/*
 * Chat client for the agent server. ClickButtonSendMessage takes the typed text and may replace
 * the system role. It then either posts the whole history as base64 or sends only the current
 * message and prompt in a GET query. Both paths end in OnGetResponse, which types the answer with
 * TypeWriter, speaks it through AzureSpeech and stores a shortened copy in messagesList as the
 * assistant turn. messagesList starts with the system prompt at index 0, and trimming removes
 * index 1, so that prompt is kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SendWebRequest : MonoBehaviour
{
    public string agentServer;
    public string prompt;
    public UIOpenAI panel;

    public InputField CurrentInput;
    public Text youSay;
    public Text Answer;


    /// <summary>
    /// Selects the path in ClickButtonSendMessage: true posts the full history, false sends only
    /// the current message.
    /// </summary>
    public bool oldhistory = false;

    /// <summary>
    /// The conversation turns. Index 0 is the system prompt added in Start, replaced whenever a
    /// role keyword is typed.
    /// </summary>
    public List<SendData> messagesList = new List<SendData>();


    // Define keywords for assuming roles
    private string[] playTheRoleKeyword = new string[] { "现在请你扮演", "现在请你担任", "take on the role of"};


    AzureSpeech azureSpeech;

    public TypeWriter typeWriter;


  
    /// <summary>
    /// Compared with messagesList.Count after each successful request and again in OnGetResponse.
    /// At or above it, the entry at index 1 is dropped.
    /// </summary>
    public int historyCount;
    /// <summary>
    /// Replies longer than this are cut before they are stored as history; the display and speech
    /// get the full text.
    /// </summary>
    public int reponseLength;
    private string getUrl;

    /// <summary>
    /// Character limit for the "you say" line; longer text is cut and has "..." appended.
    /// </summary>
    public int youSayMaxLength;


    private void Start()
    {
        // These references are taken from the panel and replace anything set in the inspector, so
        // panel must be assigned.
        CurrentInput = panel.inputContent;
        youSay = panel.speaking;
        Answer = panel.answer;



        azureSpeech = GetComponent<AzureSpeech>();

        //Add character settings
        AddDialogueItem(messagesList, "system", prompt);

    }


    /// <summary>
    /// The limit counts the "you say:" prefix. For example, with a limit of 10, "you say:hello
    /// there" becomes "you say:he...".
    /// </summary>
    private void TruncateAndDisplayText(Text text)
    {
        // Check if the text length exceeds the limit
        if (text.text.Length > youSayMaxLength)
        {
            // Truncates the text and adds an ellipsis at the end
            text.text = text.text.Substring(0, youSayMaxLength) + "...";
        }

    }

    //Send buttons
    public void ClickButtonSendMessage()
    {
        // Empty input does nothing: no request is sent and the history is unchanged.
        if (CurrentInput.text.Length > 0)
        {
            currentMessage = CurrentInput.text;

            youSay.text = "you say:" + CurrentInput.text;

            Answer.text = "";

            CurrentInput.text = "";


            // A role keyword replaces only messagesList[0]. The prompt field is unchanged, so the
            // GET path still sends the old prompt as act.
            if (CheckTextForKeywords(currentMessage) == true)
            {
                Debugger.Log("重新定义你的系统角色");
                messagesList[0].content = currentMessage;
            }

            azureSpeech.notice.text = "Let me think about how to reply to you...";


            if (oldhistory)//old history
            {
                //Add a user 
                AddDialogueItem(messagesList, "user", currentMessage);

                // From here on, currentMessage holds the JSON array of all turns, not the typed
                // text.
                currentMessage = GetDialogueListString(messagesList);

                StartCoroutine(SendJsonData(agentServer + "/chatgpt",
                    currentMessage, OnGetResponse));

            }
            else //normal   focus on current sentence
            {
                //Call Get request
                StartCoroutine(SendGetRequest(currentMessage, oldhistory, prompt, OnGetResponse));
            }

            //Fixed answer position
            TruncateAndDisplayText(youSay);
        }


    }

 


    /// <summary>
    /// Encodes the text as base64 of its UTF-8 bytes, then URL-escapes it, because base64 can
    /// contain '+', '/' and '='. For example, "hi" becomes "aGk=" before escaping. If the prompt
    /// field is empty, only message is sent; otherwise act carries the prompt, encoded the same
    /// way.
    /// </summary>
    IEnumerator SendGetRequest(string message, bool history, string act, System.Action<string> callback)
    {
        message = EncodeBase64(message);


        message = UnityWebRequest.EscapeURL(message);


        //Select url
        if (history == true)
        {
            getUrl = agentServer + "/chatgpt?history=" + message;
        }
        else
        {
            if (prompt.Length == 0)
            {
                getUrl = agentServer + "/chatgpt?message=" + message;
            }
            else
            {
                act = EncodeBase64(act);

                act = UnityWebRequest.EscapeURL(act);

                getUrl = agentServer + "/chatgpt?message=" + message + "&act=" + act;
            }
        }

        Debugger.Log(getUrl);

        using (UnityWebRequest request = UnityWebRequest.Get(getUrl))
        {
            yield return request.SendWebRequest();

            // 检查请求是否成功
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.LogError("request.error: " + request.error);

                request.Dispose();
                // On failure the callback gets null. OnGetResponse then shows an empty answer and
                // does nothing else.
                callback?.Invoke(null);
            }
            else
            {
                //Remove the user json 
                if (messagesList.Count >= (historyCount + 0)) //including sytem
                {
                    RemoveDialogueItem(messagesList, 1);
                }
                Debugger.Log("messagesListCount:" + messagesList.Count);

                Debugger.Log("add user list:" + GetDialogueListString(messagesList));


                // 获取服务器响应
                string responseText = request.downloadHandler.text;

                Debugger.Log("responseText: " + responseText);
                

                request.Dispose();

                // If you need to return the text of a request
                callback?.Invoke(responseText);
            }

        }
    }


    /// <summary>
    /// The body is the URL-escaped base64 of the message, sent as raw UTF-8 under a JSON content
    /// type. On failure it logs and stops without calling the callback, so the thinking notice
    /// stays on screen.
    /// </summary>
    IEnumerator SendJsonData(string url, string message, System.Action<string> callback)
    {
        string temp = message;
        message = EncodeBase64(temp);

        message = UnityWebRequest.EscapeURL(message);

        using (UnityWebRequest request = UnityWebRequest.PostWwwForm(url, message))
        {
            request.SetRequestHeader("Content-Type", "application/json");

            byte[] bodyRaw = Encoding.UTF8.GetBytes(message);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);

            request.downloadHandler = new DownloadHandlerBuffer();

            yield return request.SendWebRequest();

            // 检查请求是否成功
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.LogError("request.error: " + request.error);

                request.uploadHandler.Dispose();
                request.downloadHandler.Dispose();
                request.Dispose();

                yield break;
            }
            else
            {
                //Remove the user json 
                if (messagesList.Count >= (historyCount + 0)) //including sytem
                {
                    RemoveDialogueItem(messagesList, 1);
                }
                Debugger.Log("messagesListCount:" + messagesList.Count);

                Debugger.Log("add user list:" + GetDialogueListString(messagesList));


                // 获取服务器响应
                string responseText = request.downloadHandler.text;

                Debugger.Log("responseText: " + responseText);
                

                request.uploadHandler.Dispose();
                request.downloadHandler.Dispose();
                request.Dispose();

                // If you need to return the text of a request
                callback?.Invoke(responseText);
            }

        }
    }

    //Add history  
    private void AddDialogueItem(List<SendData> list, string role, string content)
    {
        SendData item = new SendData();
        item.role = role;
        item.content = content;
        list.Add(item);
    }

    //Delete history
    private void RemoveDialogueItem(List<SendData> datalist, int index)
    {
        // Out-of-range indexes are ignored, so trimming a list that holds only the system entry
        // changes nothing.
        if (index >= 0 && index < datalist.Count)
        {
            datalist.RemoveAt(index);
        }
    }

    // base64 encoding 
    private string EncodeBase64(string text)
    {
        byte[] bytesToEncode = Encoding.UTF8.GetBytes(text);
        return Convert.ToBase64String(bytesToEncode);
    }

    /// <summary>
    /// The reverse of EncodeBase64; throws FormatException on text that is not valid base64.
    /// </summary>
    private string DecodeBase64(string encodedText)
    {
        byte[] bytesToDecode = Convert.FromBase64String(encodedText);
        return Encoding.UTF8.GetString(bytesToDecode);
    }




    /// <summary>
    /// A null or empty reply only sets the answer label. Otherwise the reply is spoken, typed out
    /// without tabs or line breaks, and stored as the assistant turn, cut to reponseLength and then
    /// to the text before its last period. For example, with a limit of 20, "Hi there. How are you
    /// doing today?" is cut to "Hi there. How are yo" and stored as "Hi there".
    /// </summary>
    private void OnGetResponse(string response)
    {
        Answer.text = "answer:" + response;

        if (!string.IsNullOrEmpty(response))
        {
            // Speech gets the reply with its line breaks; the cleaning below affects only the
            // typed and stored text.
            azureSpeech.startTextToSpeech(response);

            //Lose all prompt
            azureSpeech.notice.text = "";

            //Clear format code
            response = response.Replace("\t", "").Replace("\n", "").Replace("\r", "");
            //typewriter 
            typeWriter.PrintText(response, Answer);

            //Remove the user json 
            if (messagesList.Count >= (historyCount + 0)) //including sytem
            {
                RemoveDialogueItem(messagesList, 1);
            }
            Debugger.Log("response.Length1:" + response.Length);

            //assistant
            if (response.Length > reponseLength)
            {
                response = response.Substring(0, reponseLength);

                response = ExtractTextBeforePeriod(response);

                Debugger.Log("response.Length2:" + response.Length);

                AddDialogueItem(messagesList, "assistant", response);
            }
            else
            {
                AddDialogueItem(messagesList, "assistant", response);
            }

            Debugger.Log("messagesListCount:" + messagesList.Count);

            Debugger.Log("add response list:" + GetDialogueListString(messagesList));

        }



    }

    public string ExtractTextBeforePeriod(string inputText)
    {
        // Both '.' and the full-width '。' count. With neither present, the text is returned as
        // given and is not trimmed.
        int lastPeriodIndex = inputText.LastIndexOfAny(new char[] { '.', '。' });
        if (lastPeriodIndex != -1)
        {
            return inputText.Substring(0, lastPeriodIndex).Trim();
        }
        else
        {
            // There is no length not so long period.
            return inputText;
        }
    }


    /// <summary>
    /// The text being sent. On the history path it is overwritten with the history JSON before
    /// sending.
    /// </summary>
    string currentMessage;



    /// <summary>
    /// Return all history list
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    private string GetDialogueListString(List<SendData> list)
    {
        // Builds the JSON array by hand. For example, one system entry with content Be "kind"
        // yields [{"role": "system", "content": "Be \"kind\""}]. The trailing ", " is trimmed, and
        // an empty list gives [].
        string listString = "[";
        foreach (var item in list)
        {
            listString += $"{{\"role\": \"{EscapeJsonString(item.role)}\", \"content\": \"{EscapeJsonString(item.content)}\"}}, ";
        }
        listString = listString.TrimEnd(',', ' ');
        listString += "]";
        return listString;
    }

    // Escapes a value for use inside a JSON string literal.
    private string EscapeJsonString(string value)
    {
        // Null becomes an empty string, so a missing role or content is sent as "".
        if (value == null) return "";
        StringBuilder sb = new StringBuilder();
        foreach (char c in value)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }


    /// <summary>
    /// The match is a case-sensitive substring check, so "Take on the role of" with a capital T
    /// does not match the English keyword.
    /// </summary>
    bool CheckTextForKeywords(string text)
    {
        foreach (var keyword in playTheRoleKeyword)
        {
            if (text.Contains(keyword))
            {
                return true; // Return true as soon as a keyword is matched
            }
        }
        return false; // Returns false if no keywords are matched
    }





    #region history & prompt
    /// <summary>
    /// Marked Serializable so that Unity serializes the public messagesList field along with the
    /// component.
    /// </summary>
    [System.Serializable]
    public class SendData
    {
        public string role;
        public string content;
    }
    #endregion
}



#region certificate
public class WebRequestCert : CertificateHandler
{
    /// <summary>
    /// Accepts the server certificate only when X509Certificate2.Verify succeeds. Any exception
    /// while parsing or verifying rejects it.
    /// </summary>
    protected override bool ValidateCertificate(byte[] certificateData)
    {
        try
        {
            using (X509Certificate2 certificate = new X509Certificate2(certificateData))
            {
                return certificate.Verify();
            }
        }
        catch
        {
            return false;
        }
    }
}
#endregion
