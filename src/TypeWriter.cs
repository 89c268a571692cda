/*
 * Reveals a string in a Text label over several frames at Speed characters per second, and isStart
 * stays true while it runs. When typing ends, it sets the animator flag on the current AI player
 * object, if there is one. It can also show and hide a dialog object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class TypeWriter : MonoBehaviour
{
    [Header("打字速度")]
    public float Speed = 15;

    public GameObject dialog;
    public bool isStart;

    public Text text;
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<Text>();
    }

    public void PrintText(string textToType, Text textLabel)
    {
        StartCoroutine(TypeText(textToType, textLabel));
    }

    IEnumerator TypeText(string textToType, Text textLabel)
    {
        isStart = true;

        float t = 0;
        int charIndex = 0;

        while (charIndex < textToType.Length)
        {
            // t counts characters from elapsed time. At Speed 15 and 60 frames per second, each
            // frame adds 0.25, so one new character appears about every fourth frame.
            t += Time.deltaTime * Speed;
            charIndex = Mathf.FloorToInt(t);
            charIndex = Mathf.Clamp(charIndex, 0, textToType.Length);

            textLabel.text = textToType.Substring(0, charIndex);
            yield return null;
        }

        //Hide user's speak content display boxes
        if (LocalData.currApproachAiPlayerObj != null)
        {
            LocalData.currApproachAiPlayerObj.GetComponentInChildren<Animator>().SetBool("flag",true);
        }

        Debugger.Log("talk end");


        textLabel.text = textToType;

        isStart = false;
    }


    public void HideDialog()
    {
        dialog.SetActive(false);
    }

    public void ShowDialog()
    {
        dialog.SetActive(true);
    }

}
