/*
 * Input panel where confirm logs the typed text and cancel does not; both mark isFinished and hide
 * the panel.
 */
using TMPro;
using UnityEngine;

public class UIYoutube : MonoBehaviour
{
    public TMP_InputField inputField;
    /// <summary>
    /// Set true by either button; nothing here resets it, so a reused panel keeps reporting
    /// finished.
    /// </summary>
    public bool isFinished;

    private void Awake()
    {
    }

    public void ConfirmUrlInput()
    {
        Debugger.Log(inputField.text);
        isFinished = true;
        gameObject.SetActive(false);
    }

    public void CancelUrlInput()
    {
        isFinished = true;
        gameObject.SetActive(false);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


}
