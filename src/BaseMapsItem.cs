/*
 * Sets up one toggle in a list of base material choices. The label comes from a child Text, or
 * from a sibling Image's sprite name when that Text is empty. Turning the toggle on stores the
 * name in LocalData and fires SetEditSpaceBaseMaterial with the name and the toggle.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ±ß½ç²éÕÒÎÄ¼þ¼Ð
/// </summary>
public class BaseMapsItem : MonoBehaviour
{
    private Toggle toggle;

    public string baseMapsName;
    private Text textBaseMapsName;

    void Awake()
    {
        toggle = GetComponent<Toggle>();

        // The first sibling's Image and label sit one child index later than in the other items.
        if (transform.GetSiblingIndex() == 0)
        {
            textBaseMapsName = transform.GetChild(2).GetChild(0).GetComponent<Text>();
            if (string.IsNullOrEmpty(textBaseMapsName.text))
            {
                textBaseMapsName.text = transform.GetChild(1).GetComponent<Image>().sprite.name;
            }
        }
        else
        {
            textBaseMapsName = transform.GetChild(1).GetChild(0).GetComponent<Text>();
            if (string.IsNullOrEmpty(textBaseMapsName.text))
            {
                textBaseMapsName.text = transform.GetChild(0).GetComponent<Image>().sprite.name;
            }
        }
        // The name is captured once here, so later edits to the label do not change what the
        // listener sends.
        baseMapsName = textBaseMapsName.text;
        toggle.onValueChanged.AddListener((isOn) =>
        {
            MS.AudioMgr.Ins.PlayClickAudio();
            // Turning off still plays the click sound but changes nothing else.
            if (isOn)
            {
                LocalData.currSpaceTemplateBaseMaterialName = baseMapsName;
                MS.EventMgr.Ins.ExecuteEvent(EventTypes.SetEditSpaceBaseMaterial,new object[] { baseMapsName ,toggle});
            }
        });

        // The label text may have just been filled in, so any TextCarousel is realigned now.
        // SetTextStartPos fetches its own transforms, so it also works before that component's
        // Start.
        var tmp= this.GetComponentInChildren<TextCarousel>();
        if (tmp != null)
        {
            tmp.SetTextStartPos();
        }
    }

}
