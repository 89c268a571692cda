/*
 * Quiz item with four option toggles and a confirm button. SetQuestInfo fills in the options and
 * the correct answers, and the toggle listeners track what is selected. Confirm locks the item and
 * reports right or wrong to UIAnswerQuestion, and OnEnable resets the selection so the item can be
 * shown again.
 */
using System.Collections.Generic;
using System.Linq;
using MS;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class QuestItem : MonoBehaviour
{
    public Text txtQuestName;
    public ToggleGroup toggleGroup;
    public Toggle[] questToggles;
    public Button btnConfirm;
    /// <summary>
    /// SetQuestInfo appends to this list without clearing it, so entries pile up across calls.
    /// </summary>
    public List<string> rightQuestsList = new List<string>();
    /// <summary>
    /// Selected options that are also correct, keyed by option text.
    /// </summary>
    private List<string> currSelectRightQuestsList = new List<string>();
    /// <summary>
    /// Names of every toggle that is currently on, correct or not.
    /// </summary>
    private List<string> currActiveTogglesList = new List<string>();
    private int questId;
    private void Awake()
    {

        if (questToggles.Length>0)
        {
            for (int i = 0; i < questToggles.Length; i++)
            {
                 // Copies the index so each listener captures its own toggle rather than the final
                 // loop value.
                 int temp=i;
                questToggles[i].onValueChanged.AddListener((bool isOn) =>
                {
                    if (isOn)
                    {
                        // Once any option is on, switching off is disallowed, so the group keeps
                        // at least one toggle on.
                        if (toggleGroup.allowSwitchOff)
                        {
                            toggleGroup.allowSwitchOff = false;
                        }

                        var itemName = questToggles[temp].name;
                        // Names follow Toggle_<option> from SetQuestInfo, so Toggle_B yields B; an
                        // option containing an underscore keeps only its first part.
                        var toggleValue = itemName.Split('_')[1];
                        for (int j = 0; j < rightQuestsList.Count; j++)
                        {
                            if (rightQuestsList[j]==toggleValue&&!currSelectRightQuestsList.Contains(toggleValue))
                            {
                                currSelectRightQuestsList.Add(toggleValue);
                            }
                        }

                        if (!currActiveTogglesList.Contains(itemName))
                        {
                            currActiveTogglesList.Add(itemName);
                        }
                    }else{
                        var itemName = questToggles[temp].name;
                        var toggleValue = itemName.Split('_')[1];
                        if (currSelectRightQuestsList.Contains(toggleValue))
                        {
                            currSelectRightQuestsList.Remove(toggleValue);
                        }
                        if (currActiveTogglesList.Contains(itemName))
                        {
                            currActiveTogglesList.Remove(itemName);
                        }
                    }
                });
            }
        }
        btnConfirm.onClick.AddListener(() =>
        {
            btnConfirm.enabled = false;
            for (int i = 0; i < questToggles.Length; i++)
            {
                questToggles[i].enabled = false;
            }

            // The answer counts as right only when both the correct picks and all picks equal the
            // answer count. With answers {A, C}, picking A and C passes, while also picking B
            // makes three active toggles and fails.
            if (rightQuestsList.Count == currSelectRightQuestsList.Count&&rightQuestsList.Count==currActiveTogglesList.Count)
            {
                //日志为正确
                AudioMgr.Ins.PlayClickAudio("win", false);
                UIMgr.Ins.GetUI<UIAnswerQuestion>().ShowResult(true);
            }
            else
            {
                //日志为错误
                AudioMgr.Ins.PlayClickAudio("wrong", false);
                UIMgr.Ins.GetUI<UIAnswerQuestion>().ShowResult(false);
            }
        });
    }

    /// <summary>
    /// Expects four toggles, each with a Text as child 1; int.Parse throws if id is not an integer.
    /// </summary>
    public void SetQuestInfo(string id,string questName, string option1,string option2,string option3,string option4,List<string> list)
    {
        questId = int.Parse(id);
        this.txtQuestName.text = questName;
        questToggles[0].name = "Toggle_" + option1;
        questToggles[0].transform.GetChild(1).GetComponent<Text>().text = option1;
        questToggles[1].name = "Toggle_" + option2;
        questToggles[1].transform.GetChild(1).GetComponent<Text>().text = option2;
        questToggles[2].name = "Toggle_" + option3;
        questToggles[2].transform.GetChild(1).GetComponent<Text>().text = option3;
        questToggles[3].name = "Toggle_" + option4;
        questToggles[3].transform.GetChild(1).GetComponent<Text>().text = option4;
        for (int i = 0; i < list.Count; i++)
        {
            rightQuestsList.Add(list[i]);
        }
        btnConfirm.gameObject.SetActive(true);
    }
    /// <summary>
    /// Runs after Awake, so setting isOn to false fires the listeners before the lists are cleared.
    /// Re-enabling the components undoes the lock that Confirm applied.
    /// </summary>
    void OnEnable()
    {
        btnConfirm.enabled = true;
        if (!toggleGroup.allowSwitchOff)
        {
            toggleGroup.allowSwitchOff = true;
        }
        if (questToggles.Length>0)
        {
            for (int i = 0; i < questToggles.Length; i++)
            {
                questToggles[i].enabled = true;
                questToggles[i].isOn = false;
            }
        }
        currSelectRightQuestsList.Clear();
        currActiveTogglesList.Clear();
    }
}
