/*
 * Loads the quiz question set as JSON, either from a fixed game server address or from
 * QAResource.json in the streaming assets folder, and passes the parsed AnswerQuestions to a
 * callback. Both loaders are coroutines, so a MonoBehaviour must run them with StartCoroutine, and
 * the callback fires on a later frame once the request finishes. On a failed request or an empty
 * body the callback is not called at all, so callers get no signal. QuestionAnswer is one entry: a
 * question, four candidate answers and the list of correct ones.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class AnswerQuestions
{
    /// <summary>
    /// Initialised so an instance built in code has an empty list rather than null.
    /// </summary>
    public System.Collections.Generic.List<QuestionAnswer> qas = new System.Collections.Generic.List<QuestionAnswer>();
}

public class DoAnswerFunction
{
    public IEnumerator GetQuestResByServer(Action<AnswerQuestions> taskCompletedCallBack)
    {
        string queryUrl = "https://game.geoportal.example:19528/game/QAResource.json";
        Debugger.Log("queryUrl:"+queryUrl);

        // The using block disposes the request once the coroutine resumes, on both the error and
        // success paths.
        using (UnityWebRequest webRequest = UnityWebRequest.Get(queryUrl))
        {
            //修改请求头信息
            webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");

            yield return webRequest.SendWebRequest();

            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetTreasureBoxes" + webRequest.error);
            }
            else
            {
                // The try also wraps the callback, so an exception thrown inside it is logged here
                // instead of ending the coroutine.
                try
                {
                    string json = webRequest.downloadHandler.text;
                    Debugger.Log("<color=cyan>获取服务器问答内容---------------" + json+ "----------------</color>");
                    if (!string.IsNullOrEmpty(json))
                    {
                        AnswerQuestions answerQuestions = new AnswerQuestions();
                        // JsonUtility fills only public serializable fields whose names match the
                        // JSON keys exactly, so the file must use the key "qas" and the
                        // QuestionAnswer field names.
                        answerQuestions = JsonUtility.FromJson<AnswerQuestions>(json);

                        taskCompletedCallBack(answerQuestions);
                    }
                    else
                    {
                        Debugger.Log(json);
                    }
                }
                catch (Exception ex)
                {
                    Debugger.LogException(ex);
                }
            }
        }
        yield break;
    }

    public IEnumerator GetQuestResByLocal(Action<AnswerQuestions> taskCompletedCallBack)
    {
           
        // Uri turns a plain streaming assets path into a file URI, which UnityWebRequest needs to
        // read local files.
        string target_url = new Uri(Application.streamingAssetsPath+"/QAResource.json").ToString();
        using (UnityWebRequest webRequest = UnityWebRequest.Get(target_url))
        {
            yield return webRequest.SendWebRequest();

            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log( ": Error: " + webRequest.error);
            }
            else
            {
                string json = webRequest.downloadHandler.text;
                // Unlike the server loader, parsing here has no try, so malformed JSON throws out
                // of the coroutine.
                if (!string.IsNullOrEmpty(json))
                {
                    AnswerQuestions answerQuestions = new AnswerQuestions();
                    answerQuestions = JsonUtility.FromJson<AnswerQuestions>(json);
                    taskCompletedCallBack(answerQuestions);
                }
            }
        }
    }

  

}

[Serializable]
public class QuestionAnswer
{
    public string QuestionID;
    public string QuestionName;
    public string MaybeAnswer1;
    public string MaybeAnswer2;
    public string MaybeAnswer3;
    public string MaybeAnswer4;
    /// <summary>
    /// A list, so the JSON may give several correct answers for one question, as an array under
    /// this exact key.
    /// </summary>
    public System.Collections.Generic.List<string> RealAnswers;
}
