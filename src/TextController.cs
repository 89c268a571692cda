/*
 * Shows geocode search messages in a Text and slowly trims it. Every result except "no geocode
 * response" is appended as a line. After 30 seconds without a new message, the text loses its
 * start up to the first "..." found from index 1, and this repeats every further 30 seconds.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TextController : MonoBehaviour
{
    private float uptoTime = 30f;

    private ScrollRect rect;
    public SearchGeocodeUserInput searchGeocode;
    private float passedTime;

    public Text textModel;
    private void Awake()
    {
        GameObject mapGo = GameObject.Find("CitySimulatorMap");
        GameObject searchGo = GameObject.Find("ForwardGeocoderCanvas");
        rect = gameObject.GetComponent<ScrollRect>();

        // searchGeocode must be assigned before Awake, or this subscription throws.
        searchGeocode.CustomBuildingLoad +=
            CustomBuildings_CustomBuildingLoad;
    }
    void Start()
    {
    }

    void CustomBuildings_CustomBuildingLoad(object sender, InformationEventArgs e)
    {
        if(e.Information != "no geocode response")
        {
            textModel.text = textModel.text + e.Information + "\r\n";

        }
        // Any event, even an ignored one, restarts the 30 second wait.
        passedTime = 0f;
    }

    void Update()
    {

        passedTime = passedTime + Time.deltaTime;
        if (passedTime >= uptoTime)
        {
            var text = textModel.text;
            if (!string.IsNullOrEmpty(text.Trim()) && text.Contains("...")) {
                // Example: "ab...cd" gives index 2 and becomes "..cd". For "...ab" the search from
                // index 1 finds nothing, the index is -1, and Substring(0, Length) leaves the text
                // as is.
                var ellipsisIndex = text.IndexOf("...", 1);
                textModel.text = text.Substring(ellipsisIndex + 1, text.Length - ellipsisIndex - 1);
            }
            // Subtracting keeps the overshoot, so repeated trims stay on a 30 second rhythm.
            passedTime = passedTime - uptoTime;
        }
    }
}
