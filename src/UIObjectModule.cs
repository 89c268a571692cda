/*
 * Object picker panel whose single scroll view has its content swapped by two sets of tabs:
 * object-type toggles index into objectContentObjs and 3D-library toggles index into
 * threeDLibraryContentObjs. OnEnable unlocks or locks the last two type tabs depending on the
 * scene name, and Open can lock some tabs and hide some pages. The refresh and page buttons act on
 * whichever ThreeDLibraryContent is stored in currThreeDLibraryContent. Awake adds no listeners to
 * those buttons; ReAddThreeDLibraryBtnsListener does.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class UIObjectModule : UIBase
{
    public Button btnClose;
    public ScrollRect scrollRect;
    public Toggle[] objectTypeToggles;
    public GameObject[] objectContentObjs;
    public Toggle[] threeDLibraryToggles;
    public GameObject[] threeDLibraryContentObjs;
    public ObjectContent uIObjectPictContent;
    public ObjectContent eBookListContent;
    public BaseMapsContent baseMapsContent;
    public GameObject refeshPanelObj;
    public GameObject flipPageObj;
    public Button btnRefresh;
    public Text textPageIndex;
    public Button btnLastPage;
    public Button btnNextPage;
    public GameObject refreshObj;
    public ThreeDLibraryContent currThreeDLibraryContent;

    [SerializeField]
    private GameObject[] needHideToggle;
    [SerializeField]
    private GameObject[] needHideContentPage;

    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close", false);

            if (UIMgr.Ins.GetUI<UIEditorSpace>() != null)
            {
                UIMgr.Ins.GetUI<UIEditorSpace>().isOpenAddObjectWin = true;
            }

            Close();
        });

        // Caches the first content whose ObjectContent type is Picture; if none matches, the
        // serialized uIObjectPictContent value is kept.
        for (int i = 0; i < objectContentObjs.Length; i++)
        {
            if (objectContentObjs[i].GetComponent<ObjectContent>().objectType == ObjectType.Picture)
            {
                uIObjectPictContent = objectContentObjs[i].GetComponent<ObjectContent>();
                break;
            }
        }

        for (int i = 0; i < objectTypeToggles.Length; i++)
        {
            // The copied index lets each listener switch to its own content object.
            int temp = i;
            objectTypeToggles[i].onValueChanged.AddListener((isOn) =>
            {
                if (isOn && objectTypeToggles[temp].isOn)
                {
                    AudioMgr.Ins.PlayClickAudio("Click", false);
                    scrollRect.content = objectContentObjs[temp].GetComponent<RectTransform>();
                }
            });
        }

        for (int i = 0; i < threeDLibraryToggles.Length; i++)
        {
            int temp = i;
            threeDLibraryToggles[i].onValueChanged.AddListener((isOn) =>
            {
                if (isOn && threeDLibraryToggles[temp].isOn)
                {
                    AudioMgr.Ins.PlayClickAudio("Click", false);
                    // Same pattern for the 3D-library tabs: the content object of the toggle that
                    // turned on becomes the scroll content.
                    scrollRect.content = threeDLibraryContentObjs[temp].GetComponent<RectTransform>();
                }
            });
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        string curSceneName = SceneMgr.Ins.GetCurrSceneName();
        // In the two player-map scenes the last type tab is usable and the second-to-last is
        // locked; EditorSpace does the reverse, and other scenes leave both tabs as they are.
        if(curSceneName == "PlayerMaps" || curSceneName == "PlayerMapsMapBox")
        {
            objectTypeToggles[objectTypeToggles.Length - 1].interactable = true;

            Toggle toggle = objectTypeToggles[objectTypeToggles.Length - 2];
            // A locked tab must not stay selected, so the selection moves to the first tab before
            // interactable is turned off.
            if (toggle.isOn)
            {
                SetToggleActiveByIndex(0);
            }

            toggle.interactable = false;
        }
        if(curSceneName == "EditorSpace")
        {
            Toggle toggle = objectTypeToggles[objectTypeToggles.Length - 1];
            if (toggle.isOn)
            {
                SetToggleActiveByIndex(0);
            }
            toggle.interactable = false;
            objectTypeToggles[objectTypeToggles.Length - 2].interactable = true;
        }
    }

    public void ReAddThreeDLibraryBtnsListener()
    {
        // Existing runtime listeners are removed first so that repeated calls do not stack
        // duplicate handlers on each button.
        btnRefresh.onClick.RemoveAllListeners();
        btnRefresh.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            // Does nothing while no 3D library content is current.
            if (currThreeDLibraryContent != null)
            {
                currThreeDLibraryContent.RefreshCurrPage3DLibraryData();
            }
        });

        btnLastPage.onClick.RemoveAllListeners();
        btnLastPage.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            if (currThreeDLibraryContent != null)
            {
                currThreeDLibraryContent.UpdateLastPage3DLibraryData();
            }
        });

        btnNextPage.onClick.RemoveAllListeners();
        btnNextPage.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            if (currThreeDLibraryContent != null)
            {
                currThreeDLibraryContent.UpdateNextPage3DLibraryData();
            }
        });
    }

    public void UpdateObjectNFTPictItems(CalriNiaNFTCollection calriNiaNFTCollection)
    {
        //更新土地NFT图片模块
        GameObject objectNFTPictContentGo = null;
        // Finds the first content object of type ObjNFTPict and builds its items from the
        // collection only when that object is active; inactive content is left unchanged.
        if (objectContentObjs.Length != 0)
        {
            for (int i = 0; i < objectContentObjs.Length; i++)
            {
                if (objectContentObjs[i].GetComponent<ObjectContent>().objectType == ObjectType.ObjNFTPict)
                {
                    objectNFTPictContentGo = objectContentObjs[i].gameObject;
                    break;
                }
            }

            if (objectNFTPictContentGo.gameObject.activeSelf)
            {
                objectNFTPictContentGo.GetComponent<ObjectContent>().CreateUIObjectNFTPictItems(calriNiaNFTCollection);
            }
        }
    }

    public void SetToggleActiveByIndex(int index)
    {
        // Turns the toggle at index on and every other toggle off, so an index outside the array
        // turns them all off. An empty array leaves nothing to change.
        if (objectTypeToggles.Length != 0)
        {
            for (int i = 0; i < objectTypeToggles.Length; i++)
            {
                if (i == index)
                {
                    objectTypeToggles[i].isOn = true;
                }
                else
                {
                    objectTypeToggles[i].isOn = false;
                }
            }
        }
    }

    public void SetScrollRectContent(RectTransform content)
    {
        scrollRect.content = content;
    }

    public void SetTogglesState(bool isActive)
    {
    }

    public override void Open(params object[] args)
    {
        // A true first argument locks the needHideToggle tabs and hides the needHideContentPage
        // pages. Any other call unlocks the tabs but does not reactivate those pages. base.Open
        // runs afterwards in both cases.
        if (args != null && args.Length > 0 && (bool)args[0])
        {
            foreach (var item in needHideToggle)
            {
                item.GetComponent<Toggle>().interactable = false;
            }
            foreach (var item in needHideContentPage) 
            { 
                item.SetActive(false);
            }
        }
        else
        {
            foreach (var item in needHideToggle)
            {
                item.GetComponent<Toggle>().interactable = true;
            }
        }
        base.Open(args);
    }
}
