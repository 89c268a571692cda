/*
 * Switches among three update panels: checking, an update prompt with a download button, and a
 * download progress bar. Awake publishes the component through the static Ins. Awake also wires
 * the button to start the download through Startup and swap to the progress panel.
 * ShowUpdateResInfo and DownloadProgress are then called from outside to fill in the text.
 */
using UnityEngine;
using MS;
using UnityEngine.UI;

public class UICheckRes : Entity
{
    public static UICheckRes Ins;
    public GameObject checkInfoObj;
    public GameObject updateResObj;
    public GameObject downloadResObj;
    public Text textCheckInfo;
    public Text textDownloadContent;
    public Button btnDownload;
    public Image imgProgress;
    public Text textProgessContent;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Enabling shows the checking panel again; the other panels keep their state.
        checkInfoObj.SetActive(true);
    }

    protected override void Awake()
    {
        base.Awake();
        Ins = this;
        btnDownload.onClick.AddListener(() =>
        {
            Startup.Ins.BeginDownload();
            downloadResObj.SetActive(true);
            updateResObj.SetActive(false);
        });
    }

    public void ShowUpdateResInfo(int totalCount, string content)
    {
        checkInfoObj.SetActive(false);
        updateResObj.SetActive(true);
        // Size arrives as text that is already formatted, so the message adds only the "MB" unit.
        textDownloadContent.text = string.Format("Found update patch files, Total count {0} Total szie {1}MB.", totalCount, content);
    }

    public void DownloadProgress(int totalDownloadCount, int currentDownloadCount, long totalDownloadBytes,long currentDownloadBytes)
    {
        // Progress counts files, not bytes. A total of zero gives a value that is not finite, and
        // that value then falls into the success branch below.
        imgProgress.fillAmount = (float)currentDownloadCount / totalDownloadCount;
        // Bytes are divided by 1048576 and shown to one decimal place, so 5242880 bytes reads
        // "5.0".
        string content1 = (currentDownloadBytes / 1048576f).ToString("f1");
        string content2 = (totalDownloadBytes / 1048576f).ToString("f1");
        // Anything at or above 0.99 counts as done; for example, 99 of 100 files already shows the
        // success message.
        if (imgProgress.fillAmount < 0.99f)
        {
            textProgessContent.text = string.Format("{0}/{1} {2}MB/{3}MB.", currentDownloadCount, totalDownloadCount, content1, content2);
        }
        else
        {
            imgProgress.fillAmount = 1f;
            textProgessContent.text = "Successfully downloaded resources!";
        }
    }
}
