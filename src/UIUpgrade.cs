/*
 * Backs the upgrade notice: it holds the remote version set by Trasinational and toggles a
 * confirmation panel. On confirm it opens the download address in the system browser and quits;
 * the other choice loads Login on the current version.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIUpgrade : MonoBehaviour
{

    /// <summary>
    /// Set on Awake, so the most recently awakened instance wins and other scripts reach it without
    /// a reference.
    /// </summary>
    public static UIUpgrade Ins;
    public GameVersion newGameVersion;
    public GameObject yesResultObj;

    private void Awake()
    {
        Ins = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpgradeToNewVersionGame()
    {
        yesResultObj.SetActive(true);
    }

    public void ClickConfirmBtn()
    {
        // Does nothing until Trasinational has assigned newGameVersion.
        if (newGameVersion != null)
        {
            // Ensures GameVersion.txt exists before leaving, creating an empty file and disposing
            // the stream so the handle is released.
            string fileName = string.Empty;
            if (File.Exists(Application.streamingAssetsPath + "/GameVersion.txt"))
            {
                fileName = Application.streamingAssetsPath + "/GameVersion.txt";
                Debugger.Log("File existed:" + fileName);
            }
            else
            {
                fileName = Application.streamingAssetsPath + "/GameVersion.txt";
                File.Create(fileName).Dispose();
                Debugger.Log("Create File:" + fileName);
            }
            Application.OpenURL(newGameVersion.DownloadAddress);
            Debugger.Log("Open Explorer succeed." + newGameVersion.DownloadAddress);
            // Application.Quit has no effect in the editor, so the quit is only seen in a build.
            Application.Quit();
        }
    }

    public void ClickCancelBtn()
    {
        yesResultObj.SetActive(false);
    }

    public void ContinueToOldVersionGame()
    {
        SceneManager.LoadScene("Login");
    }
}
