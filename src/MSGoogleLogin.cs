/*
 * Signs in through Google Sign-In in one of three ways: interactive, silent, or games. Each
 * sign-in call resets the shared configuration flags before it starts. On success, the user's
 * profile is posted to a third-party login endpoint. The returned record is copied into
 * GameStart's static fields, then the loading and main UI open, the map scene loads, and a grade
 * request fills GameStart's grade values. Continuations run on the caller's synchronization
 * context, so the result handler runs on Unity's main thread.
 */
using System.Collections;
using System.Collections.Generic;
using GLTFast;
using Google;
using MS;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MSGoogleLogin : MonoBehaviour
{
    /// <summary>
    /// Copied into the configuration in Awake, so a value set in the Inspector must be in place
    /// before Awake; later changes have no effect.
    /// </summary>
    public string webClientId = "YOUR_WEB_CLIENT_ID.apps.googleusercontent.com";
    
    private Google.GoogleSignInConfiguration configuration;

    /// <summary>
    /// Rolling window of at most five status lines, maintained by AddStatusText.
    /// </summary>
    private List<string> messages = new List<string>();
    public string statusText;

    void Awake()
    {

        configuration = new Google.GoogleSignInConfiguration
        {
            WebClientId = webClientId,
            RequestIdToken = true,
            RequestEmail = true
        };
    }

    public void OnSignIn()
    {
        Google.GoogleSignIn.Configuration = configuration;
        Google.GoogleSignIn.Configuration.UseGameSignIn = false;
        Google.GoogleSignIn.Configuration.RequestIdToken = true;
        AddStatusText("Calling SignIn");

        // FromCurrentSynchronizationContext schedules OnAuthenticationFinished back on Unity's
        // main thread, where StartCoroutine and UI calls are allowed.
        Google.GoogleSignIn.DefaultInstance.SignIn().ContinueWith(
          OnAuthenticationFinished, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    public void OnSignOut()
    {
        AddStatusText("Calling SignOut");
        Google.GoogleSignIn.DefaultInstance.SignOut();
    }

    public void OnDisconnect()
    {
        AddStatusText("Calling Disconnect");
        Google.GoogleSignIn.DefaultInstance.Disconnect();
    }

    internal void OnAuthenticationFinished(
      System.Threading.Tasks.Task<Google.GoogleSignInUser> task)
    {
        if (task.IsFaulted)
        {
            using (IEnumerator<System.Exception> enumerator =
                    task.Exception.InnerExceptions.GetEnumerator())
            {
                // Only the first inner exception is reported, and it is cast to SignInException;
                // an exception of another type would make the cast throw.
                if (enumerator.MoveNext())
                {
                    Google.GoogleSignIn.SignInException error =
                            (Google.GoogleSignIn.SignInException)enumerator.Current;
                    AddStatusText("Got Error: " + error.Status + " " + error.Message);
                }
                else
                {
                    AddStatusText("Got Unexpected Exception?!?" + task.Exception);
                }
            }
        }
        else if (task.IsCanceled)
        {
            AddStatusText("Canceled");
        }
        else
        {
            AddStatusText("Welcome: " + task.Result.DisplayName + "!");
            loginServie(task.Result);
        }
    }

    /// <summary>
    /// Marked async but contains no await, so the whole body runs on the calling thread.
    /// LoginServer's result is used directly as the JSON string.
    /// </summary>
    public async void loginServie(Google.GoogleSignInUser gUser)
    {
        // Google Login
        var url = "https://web-host.example/app/game/thirdlogin";
        // Null profile fields are sent as empty strings; ImageUrl is sent in its ToString form.
        var data = JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            { "email", gUser.Email ?? "" },
            { "username", gUser.DisplayName ?? "" },
            { "avatar", gUser.ImageUrl != null ? gUser.ImageUrl.ToString() : "" },
            { "source", "Google" },
            { "uuid", gUser.UserId ?? "" }
        });
        var result = ServerResRequester.LoginServer(url, data);
        Debugger.Log("Login result received");
       // JsonUtility fills only fields declared on UserLoginCollection. status is compared as the
       // string "200".
       UserLoginCollection jsonObject = JsonUtility.FromJson<UserLoginCollection>(result);

        if (jsonObject != null)
       {
           string errorMsg = "";
           string status = jsonObject.status;
            Debugger.Log("status=====" + status);
            string dataStr = jsonObject.data.ToString();
           errorMsg = jsonObject.message;
           // For any other status only the message is logged; GameStart keeps its previous values
           // and no scene loads.
           if (status.Equals("200"))
           {
               UserInfo userJsonObj = jsonObject.data;
                Debugger.Log("userJsonObj.username=====" + userJsonObj.username);
                Debugger.Log("userJsonObj.id=====" + userJsonObj.id);
                Debugger.Log("userJsonObj.sessionId=====******");
                Debugger.Log("userJsonObj.skin=====" + userJsonObj.skin);
                string username = userJsonObj.username;
               string id = userJsonObj.id;
               string sessionId = userJsonObj.sessionId;
               string skin;
                // When the server sends no skin, a fixed default skin id is used, so the skin
                // values set below are not empty on this path.
                if (!string.IsNullOrEmpty(userJsonObj.skin))
                {
                    skin = userJsonObj.skin;
                }
                else
                {
                    skin = "64000cd894dab6af0e81ade8";
                }
                string skinType = userJsonObj.skinType;
                string googleMapKey = userJsonObj.googleMapKey;
               string photonMeetingKey = userJsonObj.photonMeetingKey;
               string longitude = userJsonObj.longitude;
               string latitude = userJsonObj.latitude;
               string height = userJsonObj.height;
               string rotat_y = userJsonObj.rotat_y;
               string mirror = userJsonObj.mirror;
               Debugger.Log("loginInfo :username|" + username + " id|" + id + " sessionId|******" + " skin|" + skin + " skinType|" + skinType);
               // Other classes read these statics after the scene change, so they must be set
               // before NextLevelAfterWait starts.
               GameStart.CurrentUserId = id;
               GameStart.SessionId = sessionId;
               GameStart.username = username;
               GameStart.skin = skin;
               GameStart.CurrentPlayerModelName = skin;
               GameStart.skinType = skinType;
               GameStart.googleMapKey = googleMapKey;
               GameStart.googleMapKeyUrl = "https://tile.googleapis.com/v1/3dtiles/root.json?key=" + googleMapKey;
               GameStart.photonMeetingKey = photonMeetingKey;
               GameStart.longitude = longitude;
               GameStart.latitude = latitude;
               GameStart.height = height;
               GameStart.rotat_y = rotat_y;
               GameStart.serverAddress = mirror;
               // Same "id;skin" format as GameStart.Awake, e.g. id "42" and skin "abc" give
               // "42;abc".
               GameStart.AvatarSkin = id + ";" + skin;
                Debugger.Log("Server avatar skin:" + GameStart.AvatarSkin);
                // Starts this class's own NextLevelAfterWait; GameStart's version is private
                // there.
                StartCoroutine(NextLevelAfterWait());
                ToolMgr.Ins.AddIntegralValue("0");
                // The grade reply arrives through callbacks, possibly after the scene load has
                // started, so GameStart's grade fields may still be null at first.
                ToolMgr.Ins.GetPersonalGrade(GetPersonalGradeCallBack, GetPersonalGradeErrorCallBack);
            }
           else
           {
               Debugger.Log("Add image checkImage is  error !error:" + errorMsg);

           }



       }
    }

    private void GetPersonalGradeCallBack(string personalGradestring)
   {
        if (!string.IsNullOrEmpty(personalGradestring))
        {
            Debugger.Log("personalGradestring：" + personalGradestring);
            PersonalGradeInfo gradeInfo
                = BestHTTP.JSON.LitJson.JsonMapper.ToObject<PersonalGradeInfo>(personalGradestring);
            // Appending "" turns integral into a string whatever type it was parsed as.
            GameStart.integral = gradeInfo.data.integral + "";
            GameStart.exp = gradeInfo.data.exp;
            GameStart.grade = gradeInfo.data.grade;
            GameStart.propportion = gradeInfo.data.propportion;
        }
   }

    /// <summary>
    /// On failure the grade fields keep their previous values; the error is only logged.
    /// </summary>
    private void GetPersonalGradeErrorCallBack(string error)
   {
       Debugger.Log(error);
   }

    /// <summary>
    /// The 0.5 s wait lets the loading UI show; then UIMain opens, as after the platform login. The
    /// Mapbox scene goes through SceneMgr by asset path; otherwise Single mode replaces every open scene.
    /// </summary>
    protected IEnumerator NextLevelAfterWait()
   {
       // Both flags are set before the first wait, so other code sees the loading state at once.
       LocalData.isLoading = true;
       LocalData.isStartDetectPlayerPos = false;
       UIMgr.Ins.Open2DUI(UIType.UILoading, "DisplayBG");
       yield return new WaitForSeconds(.5f);
       UIMgr.Ins.Open2DUI(UIType.UIMain, null);

        if (GameStart.isMapbox)
        {
            SceneMgr.Ins.LoadScene("Assets/Scenes/PlayerMapsMapBox");
        }
        else
        {
            SceneManager.LoadScene("Scenes/PlayerMaps", LoadSceneMode.Single);
        }

    }

    /// <summary>
    /// Same flags as OnSignIn, but uses SignInSilently; the result goes through the same handler.
    /// </summary>
    public void OnSignInSilently()
    {
        Google.GoogleSignIn.Configuration = configuration;
        Google.GoogleSignIn.Configuration.UseGameSignIn = false;
        Google.GoogleSignIn.Configuration.RequestIdToken = true;
        AddStatusText("Calling SignIn Silently");

        Google.GoogleSignIn.DefaultInstance.SignInSilently()
              .ContinueWith(OnAuthenticationFinished, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Game sign-in with no ID token. Each sign-in method sets both flags before it calls, so the
    /// calls may run in any order.
    /// </summary>
    public void OnGamesSignIn()
    {
        Google.GoogleSignIn.Configuration = configuration;
        Google.GoogleSignIn.Configuration.UseGameSignIn = true;
        Google.GoogleSignIn.Configuration.RequestIdToken = false;

        AddStatusText("Calling Games SignIn");

        Google.GoogleSignIn.DefaultInstance.SignIn().ContinueWith(
          OnAuthenticationFinished, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Keeps the last five messages: a sixth drops the oldest. Each message is joined with a
    /// leading "\n", so statusText starts with a line break.
    /// </summary>
    private void AddStatusText(string text)
    {
        if (messages.Count == 5)
        {
            messages.RemoveAt(0);
        }
        messages.Add(text);
        string txt = "";
        foreach (string s in messages)
        {
            txt += "\n" + s;
        }
        statusText = txt;

        Debugger.Log("MSGoogleLogin status:" + text);
    }

}
