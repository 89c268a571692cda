/*
 * Opens the chat panel: a click on image plays the "Click" sound, shows chatInfo and hides the
 * clicked image itself. This opener cannot be clicked again until something turns the image back
 * on.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShowChatCanvasControl : MonoBehaviour
{

    public GameObject chatInfo;
    public Image image;


    void Awake()
    {
        UGUIEventListener.Get(image.gameObject).onClick = OnClick;

    }

    private void OnClick(GameObject obj)
    {

        MS.AudioMgr.Ins.PlayClickAudio("Click");

        Debugger.Log("ShowCanvasControl OnClick  CanvasControl  1.0 !");

        if (obj == image.gameObject)
        {
            Debugger.Log("ShowCanvasControl OnClick  CanvasControl  2.0 !");
            chatInfo.gameObject.SetActive(true);
            Debugger.Log("ShowCanvasControl OnClick  CanvasControl  2.1 !");
            image.gameObject.SetActive(false);
        }
        Debugger.Log("ShowCanvasControl OnClick  CanvasControl  3.0 !");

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
