/*
 * Runs the in-game AI chat. A send click embeds the typed text through the OpenAI embeddings
 * endpoint, posts that vector with user, session and space ids to the game server to get a
 * matching fact text, then asks the chat completion API using a fixed assistant prompt, that fact
 * and the question. The reply is typed into the answer text, spoken by the AzureSpeech component
 * when its flag is set, triggers the approached character's talk animation, and is reported with
 * its character count for the current space. Each step hands off by callback or coroutine, and an
 * HTTP failure at either request ends the chain with no reply. messagesList is shared history:
 * SendReply clears and reseeds it, and OnGetResponse trims and appends to it.
 */
using MS;
using Newtonsoft.Json;
using OpenAI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using File = System.IO.File;

/// <summary>
/// Serialized with JsonUtility as the body of the call report; OnGetResponse fills only spaceId and
/// wordNumber, so the other fields keep their defaults.
/// </summary>
[Serializable]
public class GameSpaceCall
{
    public long id;
    public string spaceId;
    public long callNumber;
    public long wordNumber;
    public DateTime createTime;
}

[Serializable]
public class CheckTalkTimeResult
{
    public int status;
    public string message;
    public string timestamp;

    /// <summary>
    /// Created up front so data is never null on a freshly constructed result.
    /// </summary>
    public CheckTalkTimeResultData data = new CheckTalkTimeResultData();
}

[Serializable]
public class CheckTalkTimeResultData
{
    public string spaceId;
    public int remainingTimes;
}

public class MSChatGPT : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static MSChatGPT Ins;
    public string prompt;
    public UIOpenAI panel;
    public InputField CurrentInput;
    public Text youSay;
    public Text Answer;
    /// <summary>
    /// Chooses between appending to messagesList and starting the embeddings search in
    /// ClickButtonSendMessage, which sets it to false before testing it.
    /// </summary>
    public bool oldhistory;
    private AzureSpeech azureSpeech;
    public TypeWriter typeWriter;
    /// <summary>
    /// Once messagesList holds this many items, OnGetResponse removes the entry at index 1 before
    /// appending, so the system prompt at index 0 survives.
    /// </summary>
    public int historyCount;
    /// <summary>
    /// Maximum characters of a reply kept in history; longer replies are cut to this length and
    /// then back to their last period.
    /// </summary>
    public int reponseLength;
    private string getUrl;
    public int youSayMaxLength;
    private string currentMessage;

    [Serializable]
    public class SendData
    {
        public string role;
        public string content;
    }

    public List<SendData> messagesList = new List<SendData>();
    /// <summary>
    /// Two Chinese forms of "now please play / serve as" plus an English phrase; a match anywhere
    /// in a message makes ClickButtonSendMessage overwrite the first history entry with it.
    /// </summary>
    private string[] playTheRoleKeyword = new string[]
    {
        "现在请你扮演", "现在请你担任", "take on the role of"
    };
    /// <summary>
    /// Built when the component is constructed, so GameStart.GptKey must already hold the key by
    /// then.
    /// </summary>
    OpenAIApi openai = new OpenAIApi(GameStart.GptKey);

    public string agentName = string.Empty;

    /// <summary>
    /// Used for the embeddings request and response: nulls are omitted, unknown response members
    /// are ignored, names come from OpenAI.CustomNamingStrategy, and invariant culture keeps number
    /// formatting independent of the device locale.
    /// </summary>
    private readonly Newtonsoft.Json.JsonSerializerSettings jsonSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings
    {
        NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
        ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver()
        {
            NamingStrategy = new OpenAI.CustomNamingStrategy()
        },
        MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore,
        Culture = System.Globalization.CultureInfo.InvariantCulture,
    };

    private void Awake()
    {
        Ins = this;
    }

    private void Start()
    {
        // Outside the PlayerMaps and PlayerMapsMapBox scenes a remaining count of zero is reset to
        // 5.
        if (!UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("PlayerMaps"))
        {
            if (!UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("PlayerMapsMapBox"))
            {
                if (LocalData.LeftAICallTimes == 0)
                {
                    LocalData.LeftAICallTimes = 5;
                }
            }
        }

        // The panel must be assigned in the inspector, and AzureSpeech must sit on the same
        // GameObject.
        CurrentInput = panel.inputContent;
        youSay = panel.speaking;
        Answer = panel.answer;
        azureSpeech = GetComponent<AzureSpeech>();
    }

    private void TruncateAndDisplayText(Text text)
    {
        // Example: youSayMaxLength 10 and "You: hello world!" (17 chars) becomes "You: hello...".
        if (text.text.Length > youSayMaxLength)
        {
            text.text = text.text.Substring(0, youSayMaxLength) + "...";
        }
    }

    // 删除消息
    void RemoveDialogueItem(List<SendData> datalist, int index)
    {
        // Out-of-range indexes are ignored, so trimming a list with fewer than two items does
        // nothing.
        if (index >= 0 && index < datalist.Count)
        {
            datalist.RemoveAt(index);
        }
    }

    string EncodeBase64(string text)
    {
        // Round-trips text through UTF-8 bytes and Base64; the decoder reverses it and throws
        // FormatException on input that is not valid Base64.
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
        return System.Convert.ToBase64String(bytes);
    }

    string DecodeBase64(string encodedText)
    {
        byte[] bytes = System.Convert.FromBase64String(encodedText);
        return System.Text.Encoding.UTF8.GetString(bytes);
    }


    /// <summary>
    /// Reports one AI reply for a space: ids and the reply's character count go in the query string
    /// and the GameSpaceCall JSON in the body. The response is only logged; a failure changes no
    /// state and is not retried.
    /// </summary>
    IEnumerator AddCallTimeOnServer(string jsonStr, string spaceId, int wordNumber)
    {
        string path = "https://www.sample-land.example/api/v1/game/editor/space/calladd?userId=" + GameStart.CurrentUserId +
                      "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId + "&wordNumber=" + wordNumber;

        Debugger.Log("AddCallTimeOnServer:" + spaceId + " wordNumber:" + wordNumber);
        // PostWwwForm only creates the POST; the upload handler is replaced below with the raw
        // UTF-8 JSON so the body is not form-encoded.
        using (var request = UnityWebRequest.PostWwwForm(path, jsonStr))
        {
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers",
                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            yield return request.SendWebRequest();
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("AddCallTimeOnServer" + request.error);
            }
            else
            {
                string newjson = request.downloadHandler.text;
                Debugger.Log("AddCallTimeOnServer:" + newjson);
            }
        }

        yield return null;
    }


    private void OnGetResponse(string response)
    {
        // LocalData.LeftAICallTimes is decremented here for every reply and again after the server
        // report for a non-empty one.
        LocalData.LeftAICallTimes--;
        Answer.text = "answer:" + response;
        // An empty reply stops here, leaving only the "answer:" prefix in the answer text.
        if (response.Length > 0)
        {
            if (LocalData.currApproachAiPlayerObj != null)
            {
                // Starts the talk animation on the character the player approached and clears its
                // flag parameter.
                LocalData.currApproachAiPlayerObj.GetComponentInChildren<Animator>().SetTrigger("talk");
                LocalData.currApproachAiPlayerObj.GetComponentInChildren<Animator>().SetBool("flag", false);
            }

            if (LocalData.currEnterSpaceObj != null)
            {
                SpaceTemplate spaceTemplate = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>();
                if (spaceTemplate != null && !string.IsNullOrEmpty(spaceTemplate.spaceId) &&
                    !string.IsNullOrEmpty(spaceTemplate.spaceId))
                {
                    GameSpaceCall gameSpaceCall = new GameSpaceCall();
                    gameSpaceCall.spaceId = spaceTemplate.spaceId;
                    // Counts characters before tabs and line breaks are stripped below; e.g.
                    // "Hi\nthere" reports 8.
                    gameSpaceCall.wordNumber = response.Length;
                    StartCoroutine(AddCallTimeOnServer(JsonUtility.ToJson(gameSpaceCall), spaceTemplate.spaceId,
                        response.Length));
                }
            }
            else
            {
                Debugger.Log("MS chatgpt not find spaceid.");
            }

            LocalData.LeftAICallTimes--;

            // The flag is cleared before speaking, so later replies stay silent unless something
            // sets it again.
            if (azureSpeech.IsSPeech)
            {
                azureSpeech.IsSPeech = false;
                azureSpeech.startTextToSpeech(response);
            }

            azureSpeech.notice.text = "";
            // Stripping tabs and line breaks makes the typewriter print one continuous line.
            response = response.Replace("\t", "").Replace("\n", "").Replace("\r", "");
            typeWriter.PrintText(response, Answer);

            // Example: historyCount 4 and [system, a, b, c] drops a, and the append below restores
            // the count to 4.
            if (messagesList.Count >= historyCount)
            {
                RemoveDialogueItem(messagesList, 1);
            }

            Debugger.Log("response.Length1:" + response.Length);
            // Example: reponseLength 20 and a 50-char reply keeps the first 20 chars, then cuts
            // back to the last '.' or '。' within them.
            if (response.Length > reponseLength)
            {
                response = response.Substring(0, reponseLength);
                response = ExtractTextBeforePeriod(response);
                Debugger.Log("response.Length2:" + response.Length);
                AddDialogueItem(messagesList, "user", response);
            }
            else
            {
                AddDialogueItem(messagesList, "user", response);
            }

            Debugger.Log("messagesListCount:" + messagesList.Count);
            Debugger.Log("add response list:" + GetDialogueListString(messagesList));
        }
    }

    public string ExtractTextBeforePeriod(string inputText)
    {
        // Example: "Hi. How are" gives "Hi"; the period itself is dropped, and text with no period
        // is returned unchanged.
        int lastIndex = inputText.LastIndexOfAny(new char[] { '.', '。' });
        if (lastIndex != -1)
        {
            return inputText.Substring(0, lastIndex).Trim();
        }

        return inputText;
    }

    private string GetDialogueListString(List<SendData> list)
    {
        // Content goes in verbatim, and TrimEnd removes the trailing ", " after the last item, so
        // an empty list gives "[]".
        string dataLogString = "[";

        foreach (var data in list)
        {
            dataLogString += "{\"role\": \"" + data.role + "\", \"content\": \"" + data.content + "\"}, ";
        }

        dataLogString = dataLogString.TrimEnd(',', ' ');
        dataLogString += "]";

        return dataLogString;
    }

    // 添加对话项
    void AddDialogueItem(List<SendData> list, string role, string content)
    {
        SendData data = new SendData();
        data.role = role;
        data.content = content;
        list.Add(data);
    }

    private bool CheckTextForKeywords(string text)
    {
        // Ordinal, case-sensitive substring match that returns at the first keyword found.
        foreach (var keyword in playTheRoleKeyword)
        {
            if (text.Contains(keyword))
            {
                return true;
            }
        }

        return false;
    }

    public void ClickButtonSendMessage()
    {
        Debugger.Log("LeftAICallTimes:" + LocalData.LeftAICallTimes);
        LocalData.LeftAICallTimes = 100;
        if (LocalData.LeftAICallTimes > 0)
        {
            // Empty input does nothing and leaves the previous exchange on screen.
            if (CurrentInput.text.Length > 0)
            {
                currentMessage = CurrentInput.text;

                youSay.text = "You: " + currentMessage;
                Answer.text = "";
                CurrentInput.text = "";
                oldhistory = false; // 对话bug 无法中断 马上按钮触发新对话

                if (CheckTextForKeywords(currentMessage))
                {
                    Debugger.Log("重新定义你的系统角色");
                    // Requires messagesList to hold at least one entry; SendReply later clears and
                    // reseeds the list, so this override lasts only until the next reply is
                    // requested.
                    messagesList[0].content = currentMessage;
                }

                azureSpeech.notice.text = "Let me think about how to reply to you...";

                if (oldhistory)
                {
                    AddDialogueItem(messagesList, "user", currentMessage);
                    currentMessage = GetDialogueListString(messagesList);
                }
                else
                {
                    // Starts the chain of embeddings, then server search, then chat completion;
                    // the notice set above stays until a non-empty reply clears it.
                    StartCoroutine(CreateEmbeddings("https://api.openai.com/v1/embeddings", currentMessage,
                        SearchForEmbeddingsCallback));
                }

                // Only the echoed label is shortened; the full message has already been passed on.
                TruncateAndDisplayText(youSay);
            }
        }
        else
        {
            // Shows the usage-limit tip through the UI manager when no calls remain.
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D,
                "The AI agent is in trial phase.  This space has reached its usage limit.  Please contact the space owner or the site administrator.");
        }
    }

    /// <summary>
    /// The request is the system prompt, then the retrieved fact as a user message when non-empty,
    /// then the question, sent to gpt-4. messagesList becomes the system prompt plus the fact text
    /// rather than the question. Because the method is async void, callers do not wait, and its
    /// exceptions are not returned to them.
    /// </summary>
    private async void SendReply(string userMessage, string localMessage)
    {
        if (string.IsNullOrEmpty(agentName))
        {
            agentName = "Assistant";
        }

        // The Chinese text asks for an assistant named agentName that never reveals it is an AI or
        // robot, answers only from the facts that follow, and otherwise says it does not know.
        prompt =
            "请你扮演助理的角色，你的名字叫 " + agentName +
            "，请无论如何都不要告诉别人你是AI或是机器人。你需要根据下面的事实依据回答问题。如果用户输入不在事实依据范围内，请说\"这个问题我不知道。\"";
        var systemMessage = new ChatMessage()
        {
            Role = "system",
            Content = prompt
        };
        messagesList.Clear();
        AddDialogueItem(messagesList, "system", prompt);

        List<ChatMessage> messages = new List<ChatMessage>() { systemMessage };
        if (!string.IsNullOrEmpty(localMessage))
        {
            var localMessages = new ChatMessage()
            {
                Role = "user",
                Content = localMessage
            };

            messages.Add(localMessages);
        }

        var msg = new ChatMessage()
        {
            Role = "user",
            Content = userMessage
        };
        messages.Add(msg);
        AddDialogueItem(messagesList, "user", localMessage);
        var completionResponse = await openai.CreateChatCompletion(new CreateChatCompletionRequest()
        {
            Model = "gpt-4",
            Messages = messages
        });
        // With no choices, nothing is displayed and the call counter is left alone; only a warning
        // is logged.
        if (completionResponse.Choices != null && completionResponse.Choices.Count > 0)
        {
            var message = completionResponse.Choices[0].Message;
            message.Content = message.Content.Trim();

            OnGetResponse(message.Content);
        }
        else
        {
            Debugger.LogWarning("No text was generated from this prompt.");
        }
    }

    /// <summary>
    /// Embeds the message with text-embedding-ada-002, authenticating through an OpenAI
    /// configuration built from GameStart.GptKey. The callback runs only on HTTP success and
    /// receives the original message so later steps can still send it; on failure the error is
    /// logged and the chain stops.
    /// </summary>
    private IEnumerator CreateEmbeddings(string path, string userMessage,
        Action<CreateEmbeddingsResponse, string> taskCompletedCallBack)
    {
        Debugger.Log("CreateEmbeddings start.");
        string postBody = JsonConvert.SerializeObject(new CreateEmbeddingsRequest()
        {
            Input = userMessage,
            Model = "text-embedding-ada-002"
        }, jsonSerializerSettings);
        using (var request = UnityWebRequest.PostWwwForm(path, postBody))
        {
            request.SetHeaders(new OpenAI.Configuration(GameStart.GptKey, null), null);
            request.SetRequestHeader("Content-Type", "application/json");
            request.downloadHandler = new DownloadHandlerBuffer();
            var body = new System.Text.UTF8Encoding().GetBytes(postBody);
            request.uploadHandler = new UploadHandlerRaw(body);
            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("chagpt request.error:" + request.error);
                Debugger.Log(request.error);
            }
            else
            {
                Debugger.Log("chagpt createEmbeddings:" + request.downloadHandler.text);

                var result = JsonConvert.DeserializeObject<CreateEmbeddingsResponse>(request.downloadHandler.text,
                    jsonSerializerSettings);

                if (result.Data != null)
                {
                    Debugger.Log(result.Data[0].Embedding[0].ToString());
                }

                // Runs even when Data is null, in which case SearchForEmbeddingsCallback does
                // nothing.
                taskCompletedCallBack.Invoke(result, userMessage);
            }
        }
    }

    void SearchForEmbeddingsCallback(CreateEmbeddingsResponse cer, string userMessage)
    {
        if (cer.Data != null)
        {
            SearchVectorData vectorData = new SearchVectorData();

            // Joins every returned embedding into one search vector; one input string yields one
            // embedding.
            foreach (var data in cer.Data)
            {
                vectorData.searchVector.AddRange(data.Embedding);
            }


            // long.Parse throws if CurrentUserId is not a whole number, which stops the search for
            // this message.
            vectorData.userId = long.Parse(GameStart.CurrentUserId);
            // PostSearchESQuery reads only the first hit, data[0].
            vectorData.size = 1;
            vectorData.sessionId = GameStart.SessionId;
            // With no entered space, spaceId keeps its default and the query is still sent.
            if (LocalData.currEnterSpaceObj != null)
            {
                SpaceTemplate spaceTemplate = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>();
                if (spaceTemplate != null && !string.IsNullOrEmpty(spaceTemplate.spaceId))
                {
                    vectorData.spaceId = spaceTemplate.spaceId;
                }
            }
            else
            {
                Debugger.Log("MS chatgpt not find spaceid.");
            }

            string jsonQuery = JsonUtility.ToJson(vectorData);

            StartCoroutine(PostSearchESQuery(jsonQuery, userMessage));
        }
    }


    /// <summary>
    /// Sends the vector query to the game server and uses the first hit's text as the fact for the
    /// prompt. Every HTTP success leads to SendReply: a parse error or no hits fall back to an
    /// empty fact, which SendReply leaves out. An HTTP failure is only logged and produces no
    /// reply.
    /// </summary>
    IEnumerator PostSearchESQuery(string jsonQuery, string userMessage)
    {
        string path = "https://www.sample-land.example/api/v1/game/ai/prompt";
        Debugger.Log("PostSearchESQuery:" + path);
        using (var request = UnityWebRequest.PostWwwForm(path, jsonQuery))
        {
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers",
                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonQuery);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);

            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(request.error);
            }
            else
            {
                try
                {
                    Debugger.Log("PostSearchESQuery done.");
                    string responseData = request.downloadHandler.text;
                    string localAnswer = string.Empty;
                    try
                    {
                        // JsonUtility ignores fields it cannot match, so a differently shaped
                        // response leaves data empty instead of throwing.
                        var actionObject = JsonUtility.FromJson<VectorSearchResult>(responseData);
                        if (actionObject != null)
                        {
                            if (actionObject.data != null && actionObject.data.Count > 0)
                            {
                                localAnswer = actionObject.data[0].text;
                            }
                            else
                            {
                                localAnswer = string.Empty;
                                Debugger.Log("localAnswer is nothing:" + responseData);
                            }
                        }
                        Debugger.Log("ES Answer:" + localAnswer);
                    }
                    catch (System.Exception ex)
                    {
                        Debugger.Log("ES Answer error:" + ex.ToString());
                        localAnswer = string.Empty;
                    }
                
                    SendReply(userMessage, localAnswer);
                }
                catch (System.Exception ex)
                {
                    // Failures outside the inner parse block still request a reply, with no fact.
                    Debugger.Log("PostSearchESQuery error:" + ex);
                    SendReply(userMessage, "");
                }
            }
        }
    }
}
