/*
 * Panel that lists spaces and world objects. Awake wires the close button and makes each
 * space-type toggle swap which RectTransform the shared scroll view scrolls, matching by index
 * between spaceTypeToggles and contentRectTfs.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class UIMySpaces : UIBase
{
    public Button btnClose;
    public ScrollRect scrollRect;
    public Toggle[] spaceTypeToggles;
    public RectTransform [] contentRectTfs;
    public CreatedSpaceContent[] createdSpaceContents;
    public CreatedSpaceContent myDeployedContent;
    public CreatedSpaceContent myUndeployedContent;
    public CreatedSpaceContent nearbySpacesContent;

    public WorldObjectContent allObejctsContent;
    public WorldObjectContent myObejctsContent;
    public WorldObjectContent nearbyObjectsContent;

    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close", false);
            this.Close();
        });

        for (int i = 0; i < spaceTypeToggles.Length; i++)
        {
            // Copies the loop index so that each listener keeps its own value rather than the last
            // one.
            int temp = i;
            spaceTypeToggles[i].onValueChanged.AddListener((isOn) =>
            {
                // Only the toggle that turns on switches the content; the one turning off is
                // ignored.
                if (isOn)
                {
                    AudioMgr.Ins.PlayClickAudio("Click", false);
                    if (spaceTypeToggles[temp].isOn)
                    {
                        scrollRect.content = contentRectTfs[temp];
                    }
                }
            });
        }
    }

    protected override void Update()
    {
        base.Update();
    }
}
