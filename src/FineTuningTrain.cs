/*
 * Uploads a JSON training file to OpenAI as multipart form data, then starts a fine-tuning job
 * from the returned file. The job is started either through the OpenAIApi client with model
 * "curie" or through a hand-built POST with model "gpt-3.5-turbo". Both job paths take the
 * OpenAIFileResponse that Upload passes to its callback. They store the file id, job id and
 * fine-tuned model name in shared fields, then delete the uploaded file. All JSON passes through
 * one shared serializer settings object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Object = UnityEngine.Object;
using Newtonsoft.Json.Serialization;
using OpenAI;

public class FineTuningTrain : MonoBehaviour
{
    /// <summary>
    /// Client used by the "curie" path for CreateFineTune, and by both job paths for DeleteFile.
    /// </summary>
    private OpenAIApi openai = new OpenAIApi();

    private string createdFineTuneId;
    private string createdFineTunedModel;
    private string trainingFileId;
    private string defaultPath = "";

    /// <summary>
    /// Null properties are left out of request JSON, and response fields with no matching member
    /// are ignored rather than failing deserialization.
    /// </summary>
    private readonly JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
    {
        NullValueHandling = NullValueHandling.Ignore,
        ContractResolver = new DefaultContractResolver
        {
            NamingStrategy = new CustomNamingStrategy()
        },
        MissingMemberHandling = MissingMemberHandling.Ignore,
        Culture = CultureInfo.InvariantCulture,
    };

    // Start is called before the first frame update
    void Start()
    {
        defaultPath = Application.dataPath + "/GameAssets/";
    }

    // Update is called once per frame
    void Update()
    {

    }

    public async void SelectFile()
    {
    }

    private async void CreateFineTuneJob35(OpenAIFileResponse file)
    {
        // A null file means no upload result was produced, so no job is attempted.
        if (file != null)
        {
            trainingFileId = file.Id.ToString();
            Debugger.Log("file:" + trainingFileId);

            var req = new CreateFineTuneRequest
            {
                TrainingFile = trainingFileId,
                Model = "gpt-3.5-turbo"
            };

            Debugger.Log("Start CreateFineTune");
            var fineTuneResponse = await CreateFineTune35(req);
            if (fineTuneResponse != null)
            {
                createdFineTuneId = fineTuneResponse.Id.ToString();
                createdFineTunedModel = fineTuneResponse.FineTunedModel;
                Debugger.Log("CreateFineTune:" + createdFineTuneId);
                Debugger.Log("CreateFineTune:" + createdFineTunedModel);
                // The training file is deleted only after a non-null job response; if job creation
                // fails, the uploaded file is kept.
                await openai.DeleteFile(trainingFileId);
            }
            else
            {
                Debugger.Log("openai.CreateFineTune(req) is null");
            }
        }
        else 
        {
            Debugger.Log("openai.CreateFile(req) is null");
        }
    }

    /// <summary>
    /// Serializes the request with the shared settings, so unset request properties are left out of
    /// the body, and POSTs it to the fine_tuning/jobs endpoint. The FineTuneResponse result is
    /// returned as a FineTune.
    /// </summary>
    public async Task<FineTune> CreateFineTune35(CreateFineTuneRequest request)
    {
        var uri = $"{"https://api.openai.com/v1/"}fine_tuning/jobs";

        var jsonData = JsonConvert.SerializeObject(request, jsonSerializerSettings);
        var data = Encoding.UTF8.GetBytes(jsonData);

        return await DispatchRequest<FineTuneResponse>(uri, "POST", data);
    }

    /// <summary>
    /// Sends a raw byte body with any HTTP method and parses the reply as T whatever the HTTP
    /// status. The result can be null, for example when the body is empty, so callers must check
    /// it.
    /// </summary>
    private async Task<T> DispatchRequest<T>(string path, string method, byte[] payload = null)
        where T : IResponse
    {
        T resultAsT;
        // UnityWebRequest.Put attaches the payload as an upload body; the method is then
        // overwritten, so the same body can go out as "POST".
        using (var request = UnityWebRequest.Put(path, payload))
        {
            request.method = method;
            request.SetHeaders(new Configuration(), "application/json");

            var asyncOperation = request.SendWebRequest();
            // Yields on each loop pass instead of blocking, so the caller's thread keeps running
            // until the request finishes.
            while (!asyncOperation.isDone)
                await Task.Yield();

            // The body must be read inside the using block, because the request and its download
            // handler are disposed at its end.
            resultAsT = JsonConvert.DeserializeObject<T>(request.downloadHandler.text,
                    jsonSerializerSettings);
        }

        // The null-conditional guards against a null deserialization result.
        if (resultAsT?.Error != null)
        {
            var error = resultAsT.Error;
            Debugger.LogError($"Error Message: {error.Message}\nError Type: {error.Type}\n");
        }

        if (resultAsT?.Warning != null)
        {
            Debugger.LogWarning(resultAsT.Warning);
        }

        return resultAsT;
    }

    private async void CreateFineTuneJob(OpenAIFileResponse file)
    {
        if (file != null)
        {
            trainingFileId = file.Id.ToString();
            Debugger.Log("file:" + trainingFileId);

            var req = new CreateFineTuneRequest
            {
                TrainingFile = trainingFileId,
                Model = "curie"
            };

            Debugger.Log("Start CreateFineTune");
            var fineTuneResponse = await openai.CreateFineTune(req);
            if (fineTuneResponse != null)
            {
                createdFineTuneId = fineTuneResponse.Id.ToString();
                createdFineTunedModel = fineTuneResponse.FineTunedModel;
                Debugger.Log("CreateFineTune:" + createdFineTuneId);
                Debugger.Log("CreateFineTune:" + createdFineTunedModel);
                await openai.DeleteFile(trainingFileId);
            }
            else
            {
                Debugger.Log("openai.CreateFineTune(req) is null");
            }
        }
        else 
        {
            Debugger.Log("openai.CreateFile(req) is null");
        }
    }

    /// <summary>
    /// Coroutine that posts the purpose value and the file bytes as a multipart form. Only a
    /// successful request deserializes the reply and invokes the callback; any failure only logs
    /// the error, so the callback never runs.
    /// </summary>
    private IEnumerator Upload(string path, string filePath, Action<OpenAIFileResponse> taskCompletedCallBack)
    {
        var formData = new List<IMultipartFormSection>();
        formData.AddValue("fine-tune", "purpose");//添加key-value

        // File.ReadAllBytes throws if the path is missing; in an iterator this surfaces when the
        // coroutine is first advanced.
        byte[] byteArray = File.ReadAllBytes(filePath);
        formData.Add(new MultipartFormFileSection("file",byteArray, "messagesolutiontrain", "application/json"));

        using (var request = UnityWebRequest.Post(path, formData))
        {
            request.SetHeaders(new Configuration(), null);
            // Replaces the download handler so the response body is buffered and readable through
            // downloadHandler.text.
            request.downloadHandler = new DownloadHandlerBuffer();
            yield return request.SendWebRequest();
            if (request.result == UnityWebRequest.Result.Success)
            {
                var resultJson = request.downloadHandler.text;
                var resultAsT = JsonConvert.DeserializeObject<OpenAIFileResponse>(resultJson, jsonSerializerSettings);
                Debugger.Log($"{resultAsT}");
                taskCompletedCallBack(resultAsT);
            }
            else
            {
                Debugger.Log(request.error);
            }
        }
    }


    /// <summary>
    /// Awaitable version of the same form upload. Unlike Upload, it deserializes the reply even
    /// when the request failed, and it logs errors but not warnings.
    /// </summary>
    private async Task<T> DispatchRequest<T>(string path, string filePath) where T : IResponse
    {
        T resultAsT;
        //FormData
        var formData = new List<IMultipartFormSection>();
        formData.AddValue("fine-tune", "purpose");//添加key-value

        byte[] byteArray = File.ReadAllBytes(filePath);
        formData.Add(new MultipartFormFileSection("file",byteArray, "messagesolutiontrain", "application/json"));

        using (var request = UnityWebRequest.Post(path, formData))
        {
            request.SetHeaders(new Configuration(), null);

            var asyncOperation = request.SendWebRequest();
            while (!asyncOperation.isDone)
            {
                await Task.Yield();
            }
            // After a network failure the text may be empty, giving a null result.
            resultAsT = JsonConvert.DeserializeObject<T>(request.downloadHandler.text, jsonSerializerSettings);
        }

        if (resultAsT?.Error != null)
        {
            var error = resultAsT.Error;
            Debugger.LogError($"Error Message: {error.Message}\nError Type: {error.Type}\n");
        }
        return resultAsT;
    }
}
