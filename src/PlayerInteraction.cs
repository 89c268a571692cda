/*
 * Opens the AI chat panel when the interact key is pressed while isInteracting is true and no
 * conversation is already open. It also turns a local text file into an embedding and posts it as
 * TrainingVectorData to a training endpoint, and it glides the main camera in front of the player.
 * CreateEmbeddings reports its JSON through a callback, and CreateEmbeddingsCallback has that
 * shape and starts PostTrainingVectorData. The static Ins is set in Start, so it is null before
 * this component's first frame.
 */
using DG.Tweening;
using Newtonsoft.Json;
using OpenAI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlayerInteraction : MonoBehaviour
{
    public static PlayerInteraction Ins;
    /// <summary>
    /// A key code used to interact with a player's dialog box.
    /// </summary>
    public KeyCode interactKey = KeyCode.T;
    public float interactionDistance = 2f; // Interactive distance
    public float cameraDistance = 0.5f; // Camera distance from player
    public float cameraHeight = 1.0f;   // Camera height relative to the player
    public UIOpenAI panel;
    /// <summary>
    /// Serialization of requests and parsing of responses both use these settings. Nulls are left
    /// out of requests, unknown response fields are skipped, and invariant culture keeps embedding
    /// floats parsing the same under any locale.
    /// </summary>
    private readonly JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
    {
        NullValueHandling = NullValueHandling.Ignore,
        ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver()
        {
            NamingStrategy = new CustomNamingStrategy()
        },
        MissingMemberHandling = MissingMemberHandling.Ignore,
        Culture = CultureInfo.InvariantCulture
    };
    /// <summary>
    /// Update opens the panel only while this is true.
    /// </summary>
    private bool isInteracting = false;

    public Camera mainCamera;

    void Start()
    {
        mainCamera = Camera.main;

        Ins = this;
    }

    void Update()
    {
        if (Input.GetKeyDown(interactKey))
        {
            // If the interactive key T is pressed and the distance is sufficient, start the conversation.
            if (isInteracting && !OpenAIStatic.isTaking)
            {
                Debugger.Log("open talk plan.");

                //Call the dialog box 
                panel.ShowPanel();

                OpenAIStatic.isTaking = true;
            }
        }
    }



    /// <summary>
    /// Reads the whole file as the embedding input and posts it to path with the key from
    /// GameStart.GptKey. On success it builds a TrainingVectorData for the current user, session
    /// and space. The callback runs only when the response has Data; a network error is only
    /// logged, and a missing file throws before any request is sent.
    /// </summary>
    IEnumerator CreateEmbeddings(string path, string filePath,Action<string> taskCompletedCallBack)
    {
        string jsonStr = JsonConvert.SerializeObject(new CreateEmbeddingsRequest()
        {
            Input = File.ReadAllText(filePath),//Document content
            Model = "text-embedding-ada-002"
        }, this.jsonSerializerSettings);

        // PostWwwForm would URL-encode the JSON, so the upload handler below is replaced with the
        // raw UTF-8 bytes and the content type is set to JSON.
        using (UnityWebRequest request = UnityWebRequest.PostWwwForm(path, jsonStr))
        {
            request.SetHeaders(new Configuration(GameStart.GptKey), null);
            request.SetRequestHeader("Content-Type", "application/json");
            request.downloadHandler = new DownloadHandlerBuffer();

            var bodyRaw = new UTF8Encoding().GetBytes(jsonStr);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);

            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(request.error);
            }
            else
            {

                Debugger.Log(request.downloadHandler.text);
                var item = JsonConvert.DeserializeObject<CreateEmbeddingsResponse>(request.downloadHandler.text,
                    this.jsonSerializerSettings);

                if (item.Data != null)
                {
                    // Data[0] is read only for the log line; the loop below uses every entry.
                    var embeddingData = item.Data[0];
                  
                    Debugger.Log(embeddingData.Embedding[0].ToString());



                    TrainingVectorData trainingVectorData = new TrainingVectorData();
                    // long.Parse throws if CurrentUserId is not a whole number, which ends the
                    // coroutine before the callback is called.
                    trainingVectorData.userId = long.Parse(GameStart.CurrentUserId);
                    trainingVectorData.sessionId = GameStart.SessionId ;
                    // The text stored with the vector is the same file content, read a second
                    // time.
                    trainingVectorData.text = File.ReadAllText(filePath); 
                    trainingVectorData.spaceId = LocalData.currSpaceId;
                    trainingVectorData.fileName = Path.GetFileName(filePath);

                    // Every returned embedding is appended into one flat list. With the single
                    // input sent here, the list is that one vector.
                    foreach (var item1 in item.Data)
                    {
                        trainingVectorData.textVector.AddRange(item1.Embedding);
                    }
                  

                    //Send model data
                    string result = JsonUtility.ToJson(trainingVectorData);
                    taskCompletedCallBack.Invoke(result);
                }


            }
        }
    }


    private void CreateEmbeddingsCallback(string postJsonData)
    {
        StartCoroutine(PostTrainingVectorData(postJsonData));
    }



    /// <summary>
    /// Posts the record JSON as a raw UTF-8 body. The outcome is only logged, with no callback and
    /// no retry.
    /// </summary>
    IEnumerator PostTrainingVectorData(string postJsonData)
    {
      
        string url = "https://www.metaverse-host.example/api/v1/game/ai/train";
        Debugger.Log(url);
        using (UnityWebRequest request = UnityWebRequest.PostWwwForm(url, postJsonData))
        {
            request.certificateHandler = new WebRequestCertHandle();
            request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");

            string jsonData = postJsonData; // JSON data
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonData);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);


            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(request.error);
            }
            else
            {
                Debugger.Log("PostTraningVectorData succeed.");
            }
        }

    }



    public void LookAtAIGirl()
    {
    }



    /// <summary>
    /// Places the camera cameraHeight above this transform and cameraDistance in front of it,
    /// facing back toward the player. With the defaults of 1.0 and 0.5, the target is 1 unit up and
    /// half a unit ahead.
    /// </summary>
    public void MoveCameraToAIGirl()
    {
        // Calculate target position and rotation
        Vector3 cameraPosition = transform.position + Vector3.up * cameraHeight + transform.forward * cameraDistance;
        Quaternion cameraRotation = Quaternion.LookRotation(transform.position - cameraPosition, Vector3.up);
       
        // Rotation is snapped to identity first, so the rotate tween starts from zero angles
        // instead of the camera's current heading. Both tweens start together and last one second.
        mainCamera.transform.rotation = Quaternion.identity; //reset rotation

        // Using DoTween to move and rotate the camera
        mainCamera.transform.DOMove(cameraPosition, 1f); // 1 second movement
        mainCamera.transform.DORotate(cameraRotation.eulerAngles, 1f, RotateMode.Fast);
    }


}
