/*
 * Drives the game's web calls (ToolMgr's music, material and space requests, DownloadFile, Google
 * sign-in and PlayerCoordinates' reverse geocoding) against a LocalServer that a test starts
 * through Serve, which answers each path with a status and body and records the requests. Each
 * test builds its objects through Make, then pumps engine frames with Frames.TickUntil until a
 * callback fires or the time runs out. The constructor pins the signed-in user and session, and
 * Dispose destroys the made objects, stops the server and puts back every static a test changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Mapbox.Utils;
using MS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The game's calls to its web servers (UnityWebRequest, and the OpenAI/Mapbox clients over it), answered by a local
// server in the JSON shape the code reads; PROGRAM_SERVER sends every request there with path and query kept.
public class WebServiceTests : IDisposable
{
    LocalServer server;
    readonly List<GameObject> made = new();
    /// <summary>
    /// Field initializers run before the constructor body, so these hold the values from before the
    /// test, which Dispose writes back.
    /// </summary>
    readonly string userId = GameStart.CurrentUserId, sessionId = GameStart.SessionId, radioUrl = MathCalc.RadioURL;
    readonly bool isMapbox = GameStart.isMapbox;
    readonly Google.GoogleSignInConfiguration googleConfig = Google.GoogleSignIn.Configuration;

    public WebServiceTests()
    {
        // The sign-in test checks that these exact values survive.
        GameStart.CurrentUserId = "7";
        GameStart.SessionId = "abc";
    }

    public void Dispose()
    {
        // Only objects made through Make are destroyed; anything else a test creates stays in the
        // scene.
        foreach (var go in made) Object.DestroyImmediate(go);
        server?.Dispose();
        GameStart.CurrentUserId = userId;
        GameStart.SessionId = sessionId;
        GameStart.isMapbox = isMapbox;
        MathCalc.RadioURL = radioUrl;
        Google.GoogleSignIn.Configuration = googleConfig;
    }

    /// <summary>
    /// The answer maps a request path to an HTTP status and body; tests send 404 for any path they
    /// do not expect.
    /// </summary>
    void Serve(Func<string, (int, string)> answer) => server = new LocalServer(answer);

    GameObject Make(string name) { var go = new GameObject(name); made.Add(go); return go; }

    T Ui<T>(string name) where T : Component => Make(name).AddComponent<T>();

    /// <summary>
    /// The returned manager is read from ToolMgr.Ins after the component is added.
    /// </summary>
    ToolMgr Tools() { Make("ToolMgr").AddComponent<ToolMgr>(); return ToolMgr.Ins; }

    [Theory]
    [InlineData(200, true)]
    [InlineData(500, false)]
    public void DeleteMusicByIdCallsBackOnlyWhenTheRequestSucceeds(int status, bool calledBack)
    {
        // The body's status mirrors the HTTP status, so a 500 is a failed request and not a
        // refusal inside a successful one.
        Serve(path => path == "/api/v1/game/music/delete" ? (status, $"{{\"status\":{status}}}") : (404, ""));
        bool called = false;

        Tools().DeleteMusicById("m1", () => called = true);

        // TickUntil returns false on timeout; where no callback is expected the wait is cut to 1.5
        // s, and that false must match calledBack.
        Assert.Equal(calledBack, Frames.TickUntil(() => called, calledBack ? 10000 : 1500));
        var request = server.Requests.Single();
        Assert.Equal("POST", request.Method);
        // The id travels as the last query parameter, so a POST still carries it in the URL.
        Assert.EndsWith("&id=m1", request.Url);
    }

    [Theory]
    [InlineData(200, """{"status":200,"message":"ok","data":"12"}""", "12")]
    [InlineData(200, """{"status":2001,"message":"session expired"}""", "error")]
    [InlineData(500, "", "error")]
    public void ABLikesPassesTheNewCountOrCallsTheErrorCallback(int status, string body, string expected)
    {
        // Only the first case reaches the success callback: an HTTP 200 whose body carries status
        // 2001 fails just as a 500 does.
        Serve(path => path == "/api/v1/game/editor/material/like" ? (status, body) : (404, ""));
        string got = null;

        Tools().ABLikes("mat-9", count => got = count, () => got = "error");

        Assert.True(Frames.TickUntil(() => got != null));
        Assert.Equal(expected, got);
        Assert.Contains("materialId=mat-9", server.Requests.Single().Url);
    }

    [Fact]
    public void ABViewsAndCheckWhetherLikeABPassTheServersData()
    {
        Serve(path => path switch
        {
            "/api/v1/game/editor/material/view" => (200, """{"status":200,"message":"ok","data":"31"}"""),
            "/api/v1/game/editor/material/like/check" => (200, """{"status":200,"message":"ok","data":true}"""),
            _ => (404, "")
        });
        string views = null;
        (string id, bool liked)? check = null;
        var tools = Tools();

        tools.ABViews("mat-9", v => views = v, () => views = "error");
        tools.CheckWhetherLikeAB("mat-9", (id, liked) => check = (id, liked), () => check = ("error", false));

        // Both requests are in flight together and are waited for in one loop.
        Assert.True(Frames.TickUntil(() => views != null && check != null));
        Assert.Equal("31", views);
        Assert.Equal(("mat-9", true), check);
    }

    [Fact]
    public void GetSpaceDataGivesTheCallbackTheSpaceAndItsDetail()
    {
        // The space's detail is sent as base64 of its own JSON, inside the outer JSON string.
        string detail = Convert.ToBase64String(Encoding.UTF8.GetBytes(
            """{"ownerName":"Ann","spaceName":"Gallery","art":[],"picture":[],"customImg":[]}"""));
        // With $$$ only triple braces interpolate, so {{{detail}}} inserts the base64 while the
        // single braces stay literal JSON.
        Serve(path => path == "/api/v1/game/editor/space" ? (200, $$$"""
            {"status":200,"message":"ok","data":{"id":5,"spaceId":"sp-1","userId":7,"templateId":3,"name":"Gallery",
             "posX":"1","posY":"2","posZ":"3","scale":"1","rotaY":"90","status":"1","likes":"4","views":"9",
             "thumbnail":"https://cdn.example/t.png","spaceDeploy":true,"spaceInit":false,"spaceSeoUrl":"gallery",
             "country":"FR","address":"Paris","audioUrl":"https://radio.example/live","gameType":2,"detail":"{{{detail}}}"}}
            """) : (404, ""));
        NewSpaceData space = null;
        bool failed = false;

        Tools().GetSpaceData("sp-1", data => space = data, () => failed = true);

        Assert.True(Frames.TickUntil(() => space != null || failed));
        Assert.False(failed);
        Assert.Equal(("sp-1", 5, 7L, "Gallery", 2, true), (space.spaceId, space.id, space.userId, space.name, space.gameType, space.spaceDeploy));
        Assert.Equal("Ann", space.detail.ownerName);
        // Loading a space also sets the radio URL from its audioUrl; Dispose restores the old one.
        Assert.Equal("https://radio.example/live", MathCalc.RadioURL);
    }

    [Theory]
    [InlineData(200, """{"status":1015,"message":"space not found"}""")]
    [InlineData(503, "")]
    public void GetSpaceDataCallsTheErrorCallbackOnARefusalOrAFailedRequest(int status, string body)
    {
        // One refusal (HTTP 200, body status 1015) and one failed request (503) must both reach
        // the error callback.
        Serve(path => path == "/api/v1/game/editor/space" ? (status, body) : (404, ""));
        bool loaded = false, failed = false;

        Tools().GetSpaceData("sp-1", _ => loaded = true, () => failed = true);

        Assert.True(Frames.TickUntil(() => failed));
        Assert.False(loaded);
    }

    [Theory]
    [InlineData(200, true)]
    [InlineData(404, false)]
    public void DownloadFileWritesTheBytesAndAFailureLeavesNoFile(int status, bool kept)
    {
        Serve(path => path == "/ab/chair.ab" ? (status, "chair-bundle-bytes") : (404, ""));
        // A fresh directory per run; the file's "ab" subdirectory does not exist beforehand.
        string dir = Path.Combine(Path.GetTempPath(), "webservice-" + Guid.NewGuid().ToString("N"));
        string file = Path.Combine(dir, "ab", "chair.ab");
        try
        {
            var download = new Dorsalin.DownloadFile("https://cdn.example/ab/chair.ab", file);
            download.Load();

            Assert.True(Frames.TickUntil(() => download.state == Dorsalin.DownloadFile.StateType.End));
            // On a 404 the download still reaches End, but no file is left behind.
            Assert.Equal(kept, File.Exists(file));
            if (kept) Assert.Equal("chair-bundle-bytes", File.ReadAllText(file));
        }
        finally
        {
            // Runs even when an assertion fails, so no temp files remain.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void GoogleSignInThatEndsWithoutAUserReportsItAndLeavesTheSessionAlone()
    {
        // No server is set up here; the login reports through statusText alone.
        var login = Make("GoogleLogin").AddComponent<MSGoogleLogin>();

        login.OnSignIn();
        // SpinWait polls without ticking frames, up to 5 s for each step, and the silent sign-in
        // is only tried after the first one has reported.
        Assert.True(SpinWait.SpinUntil(() => login.statusText?.EndsWith("\nCanceled") == true, 5000));
        login.OnSignInSilently();
        Assert.True(SpinWait.SpinUntil(() => login.statusText.Contains("\nGot Error: SignInRequired"), 5000));

        // Neither outcome may touch the session set in the constructor.
        Assert.Equal(("7", "abc"), (GameStart.CurrentUserId, GameStart.SessionId));
    }

    [Fact]
    public void ReverseGeocodingGivesThePlaceNameTheGameShows()
    {
        // The request path puts longitude first (2.3522,48.8566), while the coordinates passed
        // below put latitude first (48.8566, 2.3522).
        Serve(path => path == "/geocoding/v5/mapbox.places/2.3522,48.8566.json" ? (200, """
            {"type":"FeatureCollection","query":[2.3522,48.8566],"features":[{"id":"place.1","type":"Feature","place_type":["place"],
             "relevance":1,"text":"Paris","place_name":"Paris, France","center":[2.3522,48.8566]}],"attribution":"mapbox"}
            """) : (404, ""));
        // Restored in Dispose.
        GameStart.isMapbox = false;
        Make("EventMgr").AddComponent<EventMgr>();
        string shown = null;
        // The place name comes back through the UpdateLocationInfo event as an object, cast to
        // string.
        EventMgr.Ins.AddEvent(EventTypes.UpdateLocationInfo, place => shown = (string)place);
        var coordinates = Make("PlayerCoordinates").AddComponent<PlayerCoordinates>();
        coordinates.enabled = false; // Start/Update need the globe scene (cameras, georeference, local player); the lookup does not

        // The coroutine runs on the disabled component; its callback is not needed, since the
        // result is read from the event and currLocation.
        coordinates.StartCoroutine(coordinates.HandleUserInput(new Vector2d(48.8566, 2.3522), _ => { }));

        Assert.True(Frames.TickUntil(() => shown != null));
        Assert.Equal("Paris, France", shown);
        Assert.Equal("Paris, France", coordinates.currLocation);
    }
}
