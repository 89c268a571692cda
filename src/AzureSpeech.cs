/*
 * Handles speech both ways with the Azure Speech REST services. Text is wrapped in SSML,
 * synthesized as raw 16 kHz mono PCM and played on the shared audio source, while the approaching
 * AI character plays its talk animation. Microphone audio from StartRecording and StopRecording is
 * sent for recognition, and the recognized text goes into MSChatGPT's input and is sent. Start
 * must run before any playback because it sets the shared audio source and finds MSChatGPT on the
 * same GameObject.
 */
using OpenAI;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


// 定义用于反序列化语音识别结果的类
[System.Serializable]
public class SpeechRecognitionResult
{
    /// <summary>
    /// JsonUtility maps by field name, so these names must match the recognition reply's keys
    /// exactly.
    /// </summary>
    public string RecognitionStatus;
    public string DisplayText;
}

public class AzureSpeech : MonoBehaviour
{
    [Header("Azure Cognitive Services Speech Settings")]
    public string subscriptionKey = "YOUR_SUBSCRIPTION_KEY_HERE";
    public string language = "en-US";
    public string mode = "conversation";
    public string region = "eastus"; // Example: "eastus"
    /// <summary>
    /// Sent as a request header, while the SSML body names the voice from manVoice or womanVoice.
    /// </summary>
    public string voiceName = "zh-CN-XiaoxiaoNeural";
    private string womanVoice = "en-US-JennyMultilingualNeural";
    private string manVoice = "en-US-RyanMultilingualNeural";
    // Unity Microphone Settings
    [Header("Unity Microphone Settings")]
    public int microphoneIndex = 0;
    /// <summary>
    /// Length in seconds of the non-looping microphone clip. Recording ends on its own after this
    /// time.
    /// </summary>
    public int recordingLength = 20;
    private string systemLanguage = "en-US";
    public Text notice;

    private MSChatGPT sendToChatGPT;
    public string playerSex = "Female";
    /// <summary>
    /// Set in Awake, so the instance that woke last is the one other code reaches.
    /// </summary>
    public static AzureSpeech Ins;

    /// <summary>
    /// Set true once recognized text has been sent to the chat.
    /// </summary>
    public bool IsSPeech = false;

    void Awake()
    {
        Ins = this;
    }


    void Start()
    {
        OpenAIStatic.audioSource = this.GetComponent<AudioSource>();
        sendToChatGPT = this.GetComponent<MSChatGPT>();
    }

    public void startTextToSpeech(string message)
    {
        StartCoroutine(ConvertTextToSpeech(message));
    }

    IEnumerator ConvertTextToSpeech(string message)
    {
        // The region becomes the host prefix of the synthesis endpoint, so it must be a valid
        // Azure region name.
        string uri = @"https://" + region + ".tts.speech.microsoft.com/cognitiveservices/v1";

        using (UnityWebRequest request = UnityWebRequest.PostWwwForm(uri, message))
        {
            request.certificateHandler = new WebRequestCert();
            request.SetRequestHeader("Ocp-Apim-Subscription-Key", subscriptionKey);
            request.SetRequestHeader("Content-Type", "application/ssml+xml");
            request.SetRequestHeader("X-Microsoft-OutputFormat", "raw-16khz-16bit-mono-pcm");
            request.SetRequestHeader("X-Microsoft-Neural-Text-To-Speech-Voice-Name", voiceName);
            request.SetRequestHeader("User-Agent", "Unity");

            // Escaping turns characters such as <, > and & into XML entities, so the message
            // cannot break the SSML markup.
            string escapedMessage = System.Security.SecurityElement.Escape(message);
            string ssmlContent = "<speak version='1.0' xmlns='http://www.w3.org/2001/10/synthesis' xml:lang='"
            + language + "'><voice xml:lang='"
            + language + "' xml:gender='"
            + playerSex + "' name='"
            + manVoice +  "'>" + escapedMessage + "</voice></speak>";

            // The male voice is the default. Only a playerSex of exactly "Female" after trimming
            // switches to the female voice, and the gender attribute always carries playerSex as
            // given.
            if (playerSex.Trim().Equals("Female"))
            {
                ssmlContent = "<speak version='1.0' xmlns='http://www.w3.org/2001/10/synthesis' xml:lang='"
                 + language + "'><voice xml:lang='"
                 + language + "' xml:gender='"
                 + playerSex + "' name='"
                 + womanVoice + "'>" + escapedMessage + "</voice></speak>";
            }
            Debugger.Log("ConvertTextToSpeech ssml:" + ssmlContent);
            byte[] jsonToSend = new System.Text.UTF8Encoding().GetBytes(ssmlContent);

            request.uploadHandler = new UploadHandlerRaw(jsonToSend);

            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.LogError("Text to speech request failed: " + request.error);
                request.uploadHandler.Dispose();
                request.Dispose();
                yield break;
            }
            Debugger.Log("ConvertTextToSpeech done.");

            // The body is headerless PCM in the format requested above, which is why
            // CreateAudioClip builds the clip by hand.
            byte[] audioData = request.downloadHandler.data;

            if (audioData != null && audioData.Length > 0)
            {
                Debugger.Log("Start to play voice.");
                AudioClip audioClip = CreateAudioClip(audioData);
                Debugger.Log("result" + request.result.ToString());
                OpenAIStatic.audioSource.clip = audioClip;
                OpenAIStatic.audioSource.Play();

                StartCoroutine(CheckAudioCompletion());
                // LocalData.currApproachAiPlayerObj must be set and have an Animator in its
                // children, or this line throws.
                LocalData.currApproachAiPlayerObj.GetComponentInChildren<Animator>().SetTrigger("talk");

                notice.text = "";
                audioData = null;
                jsonToSend = null;
                request.uploadHandler.Dispose();
                request.Dispose();
            }
            else 
            {
                Debugger.Log("ConvertTextToSpeech audioData is null.");

            }
        }
    }


    /// <summary>
    /// Polls every 0.5 s, so the "flag" bool is set up to half a second after playback ends.
    /// </summary>
    IEnumerator CheckAudioCompletion()
    {
        while (OpenAIStatic.audioSource.isPlaying)
        {
            yield return new WaitForSeconds(0.5f);
        }
        LocalData.currApproachAiPlayerObj.GetComponentInChildren<Animator>().SetBool("flag", true);
    }

    AudioClip CreateAudioClip(byte[] audioData)
    {
        // Two bytes make one sample at 16000 Hz mono. For example, 32000 bytes give 16000 samples,
        // which is one second.
        AudioClip audioClip = AudioClip.Create("SpeechClip", audioData.Length / 2, 1, 16000, false);
        float[] floatData = new float[audioData.Length / 2];

        for (int i = 0; i < floatData.Length; i++)
        {
            // Little-endian 16-bit samples scaled to floats. For example, bytes 0x00 then 0x80
            // give -32768, which becomes -1.0.
            floatData[i] = ((short)(audioData[i * 2 + 1] << 8 | audioData[i * 2])) / 32768.0f;
        }

        audioClip.SetData(floatData, 0);
        return audioClip;
    }

    public void StartRecording()
    {
        // Passing null selects the default microphone, recording at 44100 Hz into the shared
        // recording clip.
        OpenAIStatic.recording = Microphone.Start(null, false, recordingLength, 44100);
        notice.gameObject.SetActive(true);
    }

    public void StopRecording()
    {
        // Converts the recorded clip into WAV bytes, matching the 44100 Hz PCM content type sent
        // with the request.
        byte[] audioData = WavUtility.FromAudioClip(OpenAIStatic.recording);
        notice.text = "Listening to your voice, please wait....";
        StartCoroutine(SendAudioData(audioData));
    }

    public IEnumerator SendAudioData(byte[] audioData)
    {
        string uri = "https://" + region + ".stt.speech.microsoft.com/speech/recognition/" + mode + "/cognitiveservices/v1?language=" + language;
        // The placeholder form body is replaced by the raw upload handler below, so only the audio
        // bytes are sent.
        using (UnityWebRequest request = UnityWebRequest.PostWwwForm(uri, "application/octet-stream"))
        {
            request.SetRequestHeader("Ocp-Apim-Subscription-Key", subscriptionKey);
            request.SetRequestHeader("Content-Type", "audio/wav; codec=audio/pcm; samplerate=44100");
            request.uploadHandler = new UploadHandlerRaw(audioData);
            request.uploadHandler.contentType = "application/octet-stream";
            Debugger.Log("url:" + uri);
            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                notice.text = "I can't hear you talking....";
                Debugger.LogError("request.result: " + request.result);
                Debugger.LogError("Speech recognition request failed: " + request.error);
                request.uploadHandler.Dispose();
                yield break;
            }

            string jsonResponse = request.downloadHandler.text;
            // A reply without DisplayText makes recognizedText null, which is handled like an
            // empty result.
            string recognizedText = JsonUtility.FromJson<SpeechRecognitionResult>(jsonResponse).DisplayText;

            Debugger.Log("Recognized text: " + recognizedText);
            // The input is overwritten even with an empty result, which clears whatever was typed.
            sendToChatGPT.CurrentInput.text = recognizedText;

            if (!string.IsNullOrEmpty(recognizedText))
            {
                IsSPeech = true;
                sendToChatGPT.ClickButtonSendMessage();
            }
            else
            {
                notice.text = "I can't hear your voice....";
            }


            request.uploadHandler.Dispose();
        }
    }
}
