/*
 * Lets the user enter a server address, which is saved to Config/Mobile_Config.txt under the
 * temporary download path and stored in GameStart.serverAddress. The panel starts at zero scale
 * and hides itself one second after a save; an empty entry shows an error and leaves it open.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UISetServerAddress : MonoBehaviour
{
    public Text textResult;
    public Button btnConfirm;
    public InputField inputServerAddress;

    private void Start()
    {
        btnConfirm.onClick.AddListener(() =>
        {
            // The coroutine is started by name so that StopCoroutine with the same name can cancel
            // an earlier run before a new one starts.
            StopCoroutine("IEResult");
            StartCoroutine("IEResult");
        });

        transform.localScale = Vector3.zero;
    }


    IEnumerator IEResult()
    {
        yield return new WaitForSeconds(0.1f);

        if(string.IsNullOrEmpty(inputServerAddress.text))
        {
            textResult.text = "Server address is empty,Please re-enter.";
        }
        else
        {
            //写入文件
            string folderPath = ConstDef.DownloadTempFilePath + "/Config";
            if (!System.IO.Directory.Exists(folderPath))
            {
                System.IO.Directory.CreateDirectory(folderPath);
            }
            // The file is overwritten on each save, and the Config folder is created first if it
            // is missing.
            System.IO.File.WriteAllText(folderPath + "/Mobile_Config.txt", inputServerAddress.text);

            GameStart.serverAddress = inputServerAddress.text;

            textResult.text = "Server address input completed";
            yield return new WaitForSeconds(1f);
            transform.localScale = Vector3.zero;
        }

    }

}
