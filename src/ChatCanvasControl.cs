/*
 * Closes the chat panel: a click on image plays the "Close" sound, hides chatInfo and shows
 * showImg.
 */
using UnityEngine;
using UnityEngine.UI;


public class ChatCanvasControl : MonoBehaviour
{

    public GameObject chatInfo;
    public GameObject showImg;
    public Image image;


    void Awake()
    {
        UGUIEventListener.Get(image.gameObject).onClick = OnClick;

    }

    private void OnClick(GameObject obj)
    {
        MS.AudioMgr.Ins.PlayClickAudio("Close");

        // The sound plays before this check, so it sounds for any object this handler receives.
        if (obj == image.gameObject)
        {
            Debugger.Log("OnClick  CanvasControl  2.0 !");
            chatInfo.gameObject.SetActive(false);
            Debugger.Log("OnClick  CanvasControl  2.1 !");
            showImg.SetActive(true);
        }

        Debugger.Log("OnClick  CanvasControl  3.0 !");

    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
