/*
 * Hides a warning canvas when its button is clicked, wired in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WarnDialog : MonoBehaviour
{
    public Button button;

    public Canvas m_warnDialogCanvas;
    void Awake()
    {
        UGUIEventListener.Get(button.gameObject).onClick = OnClick;
    }

    private void OnClick(GameObject obj)
    {
        // Disabling the Canvas hides it while the object stays active.
        m_warnDialogCanvas.enabled = false;        
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
