/*
 * When the serialized button is clicked, sends a request to leave the room, then passes ForceExit
 * to GameUIManage.DisPanel.
 */
using TexasHoldemPoker;
using UnityEngine;
using UnityEngine.UI;

public class ExitGame : MonoBehaviour
{
    [SerializeField]
    private Button mEnsure;

    private void Start()
    {
        mEnsure.onClick.AddListener(()=> 
        {
            MessageSendScript.RequestExitRoom();
            GameUIManage.DisPanel(PanelName.ForceExit);
        });
    }
}
