using UnityEngine;
using UnityEngine.UI;

public class PayResultMessage : MonoBehaviour
{
    //All Message Display Text
    public Text message;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    //Display Message at screen

    public void GetPayResult(string resultMessage)
    {

        // The message field must be assigned in the Inspector, or setting its text throws.
        message.text = resultMessage;
        Debugger.Log("Android return payMessage:" + resultMessage);


    }
}
