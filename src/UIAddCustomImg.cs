/*
 * Panel with a title, a close button and a row of type toggles, each paired by index with a
 * content object. Turning a toggle on plays a click, copies its ObjectTypeName child's text into
 * the title and makes its content object the scroll view's content; turning one off does nothing.
 * Closing sets a flag on UIMain, then closes.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;
public class UIAddCustomImg : UIBase
{
    public Text txtTitle;
    public Button btnClose;
    public CustomImgContent uICustomImgContent;
    
    public AITraingFilesContent UIAITraingFilesContent;
    public GameObject[] objectContentObjs;
    public Toggle[] objectTypeToggles;
    public ScrollRect scrollRect;

    protected override void Awake()
    {
        base.Awake();
        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close", false);
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenAddCustomImgWin = true;
            Close();
        });

        for (int i = 0; i < objectTypeToggles.Length; i++)
        {
            // Per-iteration copy, so each listener keeps its own index; objectContentObjs needs an
            // entry for every toggle index.
            int index = i; 
            objectTypeToggles[i].onValueChanged.AddListener((isOn) =>
            {
                if (isOn && objectTypeToggles[index].isOn)
                {
                    AudioMgr.Ins.PlayClickAudio("Click", false);
                    
                    Transform objName =  objectTypeToggles[index].transform.Find("ObjectTypeName");
                    if (objName != null)
                    {
                        txtTitle.text = objName.gameObject.GetComponent<Text>().text;
                    }

                    scrollRect.content =  objectContentObjs[index].GetComponent<RectTransform>();

                }
            });
        }

    }
    
}
