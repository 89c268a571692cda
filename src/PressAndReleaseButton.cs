/*
 * A hold-to-talk button. Pressing the pointer on the object named Microphone starts recording,
 * through SignalManager on WebGL or AzureSpeech elsewhere, and starts a 20-second countdown shown
 * in the notice text. Releasing the button stops recording, or the countdown stops it when it
 * reaches zero. The pointer handlers and the countdown coroutine share isButtonPressed and
 * countdownTime: this is how a release ends the loop and how a hold that is too short is detected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;

public class PressAndReleaseButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
   
    private bool isButtonPressed = false;
    /// <summary>
    /// Seconds left. Each press resets it to 20, and CountdownCoroutine lowers it once per second.
    /// </summary>
    private float countdownTime = 20f;
    private string[]  devices = new string[0];

    public AzureSpeech speechRecognizer;
    public SignalManager signalManager; //Manager websocket

    void Start()
    {
       
        // Read once at Start, so a microphone connected later is not in this list.
        devices = Microphone.devices;

        // Needs a child named notice that has a Text component; otherwise this line throws.
        notice = gameObject.transform.Find("notice").GetComponent<Text>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        //Get the button clicked
        Debugger.Log("选择的按钮" + eventData.pointerCurrentRaycast.gameObject.name);
        // The check uses the object under the pointer, so a press on a differently named child of
        // this button does nothing.
        if (eventData.pointerCurrentRaycast.gameObject.name == "Microphone")
        {
            // On WebGL the device list is not required.
            if (devices.Length > 0 || OpenAIStatic.isWebgl)
            {
                countdownTime = 20f;
                isButtonPressed = true;
                StartCountdown();

                if (OpenAIStatic.isWebgl)
                {
                    Debugger.Log("webgl开始录音");
                    //websocket  
                    signalManager.StartRecorderFunc();
                }
                else
                {
                    Debugger.Log("开始录音");
                    //Start recording
                    speechRecognizer.StartRecording();
                }

                // Any speech still playing on the AzureSpeech AudioSource is cut off when a new
                // recording starts.
                speechRecognizer.GetComponent<AudioSource>().Stop();
            }
            else
            {
                notice.text = "No available microphone found";
                notice.gameObject.SetActive(true);
            }


        }

    }

    public void OnPointerUp(PointerEventData eventData)
    {
       

        if (isButtonPressed)
        {
            isButtonPressed = false;


            Debugger.Log("Selected button released");
            // A value still at 20 means no full second has passed since the press. For example, a
            // release after 0.6 s leaves it at 20 and is rejected, while a release after 1.2 s
            // finds 19 and the clip is sent.
            if (countdownTime >= 20f)
            {
                Debugger.Log("时间太短请重新录制");
                notice.text = "The speaking time is too short";
                notice.gameObject.SetActive(true);
                if (OpenAIStatic.isWebgl)
                {
                    //websocket  
                    signalManager.EndRecorderFunc();
                }
                else
                {
                    //Stop recording without sending the short clip
                    Microphone.End(null);
                }
            }
            else
            {
                if (OpenAIStatic.isWebgl)
                {
                    //websocket  
                    signalManager.EndRecorderFunc();
                }
                else
                {
                    //Stop recording
                    speechRecognizer.StopRecording();

                }
            }
        }

    }

    public void StartCountdown()
    {
        // Only one countdown runs at a time. A new press during the previous coroutine's last
        // one-second wait reuses that coroutine, which then continues from the reset
        // countdownTime.
        if (isCountingDown)
        {
            Debugger.Log("Countdown is already in progress.");
            return;
        }

        StartCoroutine(CountdownCoroutine());
    }

    private bool isCountingDown=false;
    private Text notice;

    private IEnumerator CountdownCoroutine()
    {
        isCountingDown = true;


        Debugger.Log("countdownTime:" + countdownTime.ToString()+" isButtonPressed:"+isButtonPressed.ToString());
        

        // A release is noticed only once per second, so one more decrement happens after the wait
        // even if the button came up during it.
        while (countdownTime > 0 && isButtonPressed==true) //Time is running and the button is not released
        {
            notice.text = "Voice input in progress......"+countdownTime.ToString("F0");
            yield return new WaitForSeconds(1);
            Debugger.Log("WaitFor1Seconds:" + countdownTime.ToString());
            countdownTime--;

        }

        isCountingDown = false;
        Debugger.Log("countdownTime:" + countdownTime.ToString());

        // After 20 one-second steps, recording stops here. isButtonPressed is cleared so the later
        // pointer-up does nothing.
        if (countdownTime <= 0) //Inspection time is up
        {
            isButtonPressed = false;
            Debugger.Log("Record time is finshed");

            if (OpenAIStatic.isWebgl)
            {
                //SignalR
                signalManager.EndRecorderFunc();
            }
            else
            {
                //Stop recording
                speechRecognizer.StopRecording();
            }

        }
    }



}
