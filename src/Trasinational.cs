/*
 * Checks the local game version against a version config fetched from the update server, and
 * drives a loading screen while it does. Start launches the request coroutine. Its callback,
 * GetUpdateVersionConfig, parses the INI text, reads the local GameVersion.txt from
 * StreamingAssets and compares the two Version values. A match waits two seconds and loads the
 * Login scene; a mismatch waits three seconds, spawns the notice prefab and hands the remote
 * version to UIUpgrade. Each outcome clears isDownloadingResource, which the FixedUpdate-driven
 * progress bar reads to decide whether to animate or show full.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Trasinational;

public class Trasinational : MonoBehaviour
{
    private Slider slider;
    private Text tip;
    private Text FirstRunTip;
    private Text countTip;
    /// <summary>
    /// Placeholder progress that grows with time and wraps to zero once it passes the slider's
    /// maxValue.
    /// </summary>
    private float processTime;
    [SerializeField]
    private GameObject notice;
    [SerializeField]
    private bool isLoadingResource;
    [SerializeField]
    private bool isDownloadingResource;
    /// <summary>
    /// Real progress; when above zero it takes priority over processTime on the slider.
    /// </summary>
    private float process;
    private float value;

    [SerializeField]
    void Start()
    {
        // WaitForSeconds in GotoLogin and ShowNotice runs on scaled time, so a timeScale left at
        // zero by an earlier scene would stall both.
        Time.timeScale = 1;
        isDownloadingResource = true;
        // Must run before the slider is touched, since it assigns slider and the text fields.
        FindChild();
        slider.value = 0;
        ServerResRequester serverResRequester = new ServerResRequester();
        Debug.Log("Start to get server version.");
        // The callback receives either the config as INI text or a message containing "Failed to
        // download".
        StartCoroutine(serverResRequester.GetVersionConfig("https://www.update-server.example/update.ver", GetUpdateVersionConfig));

    }


    /// <summary>
    /// Reads Version and DownloadAddress from StreamingAssets/GameVersion.txt through INIParser,
    /// with "error" as the fallback when the Version key cannot be read.
    /// </summary>
    public GameVersion GetLocalGameVersion()
    {
        string fileName = string.Empty;
        if (File.Exists(Application.streamingAssetsPath + "/GameVersion.txt"))
        {
            fileName = Application.streamingAssetsPath + "/GameVersion.txt";
        }
        else
        {
            fileName = Application.streamingAssetsPath + "/GameVersion.txt";
        }
        Debug.Log("GameVersion File Path:" + fileName);
        INIParser iniParser = new INIParser();
        iniParser.Open(fileName);
        GameVersion gameVersion = new GameVersion();
        string local = iniParser.ReadValue("Version", "Version", "error");
        Debug.Log("Local game version:" + local);
        if (local == "error")
        {
            fileName = Application.streamingAssetsPath + "/GameVersion.txt";
            iniParser.Open(fileName);
            gameVersion = new GameVersion();
            local = iniParser.ReadValue("Version", "Version", "error");
            Debug.Log("Local game version:" + local);
            return gameVersion;
        }
        gameVersion.Version = local;
        gameVersion.DownloadAddress = iniParser.ReadValue("DownloadAddress", "DownloadAddress", "");
        iniParser.Close();
        return gameVersion;
    }



    public void GetUpdateVersionConfig(string version)
    {
        // On failure the message itself is shown in the tip and the bar jumps to full; no scene
        // change follows.
        if (!version.Contains("Failed to download"))
        {
            GameVersion newGameVersion = new GameVersion();
            INIParser iniParser = new INIParser();
            iniParser.OpenFromString(version);
            newGameVersion.Version = iniParser.ReadValue("Version", "Version", "error");
            newGameVersion.DownloadAddress = iniParser.ReadValue("DownloadAddress", "DownloadAddress", "");
            newGameVersion.Description = iniParser.ReadValue("Description", "Description", "");
            GameVersion localGameVersion = GetLocalGameVersion();
            if (localGameVersion == null)
            {
                tip.text = "Cannot get local version config.";
                return;
            }
            // A missing remote Version key yields the "error" default, so neither the login nor
            // the upgrade path is taken.
            if (newGameVersion.Version.Contains("error"))
            {
                tip.text = "Cannot read remote version config.";
                return;
            }
            // The comparison is exact string equality, so "1.0" and "1.0.0" count as different and
            // the upgrade notice appears.
            if (newGameVersion.Version.Equals(localGameVersion.Version))
            {
                Debug.Log("Version mathced.");
                StartCoroutine(GotoLogin());
                return;
            }
            else
            {
                Debug.Log("Newer version available.");
                StartCoroutine(ShowNotice(newGameVersion, version));

                return;
            }
        }
        else
        {
            tip.text = version;
            isDownloadingResource = false;
        }
    }

    IEnumerator GotoLogin()
    {
        tip.text = "Version is up to date";
        isDownloadingResource = false;
        yield return new WaitForSeconds(2.0F);
        SceneManager.LoadScene("Login");
    }

    IEnumerator ShowNotice(GameVersion gameVersion, string remoteVersionStr)
    {
        yield return new WaitForSeconds(3.0F);
        tip.text = "Newer version available";
        GameObject obj = Instantiate(notice);
        obj.transform.SetParent(this.transform);
        obj.transform.localPosition = new Vector3(5, 0, 0);
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        isDownloadingResource = false;
        // UIUpgrade.Ins is set in a UIUpgrade Awake, so an awakened UIUpgrade must exist by this
        // point for the confirm button to know the download address.
        UIUpgrade.Ins.newGameVersion = gameVersion;
    }



    // Update is called once per frame
    void Update()
    {

    }

    private void FindChild()
    {
        // Transform.Find returns null for a missing child, so each named child must sit directly
        // under this object or GetComponent throws.
        slider = transform.Find("Slider").GetComponent<Slider>();
        tip = transform.Find("Tip").GetComponent<Text>();
        FirstRunTip = transform.Find("firstRunTip").GetComponent<Text>();
        countTip = transform.Find("CountTip").GetComponent<Text>();
    }

    private void CheckLoadingProcess()
    {

        // Example with a slider max of 1: once processTime passes 1, both it and the slider reset
        // to 0 and the fill starts over.
        value = slider.maxValue;
        if (processTime > value)
        {
            slider.value = 0;
            processTime = 0;
        }
        // Time.deltaTime here is the fixed step; at 0.02 s each call adds 0.002, so filling a
        // maxValue of 1 takes 500 calls, about ten seconds.
        processTime += Time.deltaTime / 10;

        if (isDownloadingResource)
        {
            if (process > 0)
            {
                slider.value = process;
            }
            else
            {
                slider.value = processTime;
            }

        }
        else
        {
            // Once the check ends, in success or failure, the bar is held full.
            slider.value = slider.maxValue;
        }

    }

    /// <summary>
    /// Driven by FixedUpdate, so the bar advances per physics step rather than per rendered frame.
    /// </summary>
    public void FixedUpdate()
    {
        CheckLoadingProcess();

    }


}
