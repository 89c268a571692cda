/*
 * Lets the player pick a car by clicking one of the buttons, enlarging the picked button.
 * StartGame then leaves a persistent SceneParameters object holding the chosen car name and the
 * scene name.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class CarSelection : MonoBehaviour
{


    public int selectedCar;
    string selectedCarName = string.Empty;

    public Vector3 highlightScale = new Vector3(2, 2, 2);  // The scale of the selected car
    public Vector3 normalScale = Vector3.one;  // The scale of the unselected car

    public Button[] buttons;
    private RectTransform rectTransform;
    private bool isHighlighted;
    void Start()
    {
        if (null != buttons)
        {
            foreach (Button btn in buttons)
            {
                // Clicking a different button first resets the previous one to normalScale;
                // clicking the same button toggles its highlight. The name is stored either way,
                // so clicking A twice shrinks A back but keeps A selected.
                btn.onClick.AddListener(() =>
                {
                    if (rectTransform != null && rectTransform != btn.GetComponent<RectTransform>())
                    {
                        rectTransform.localScale = normalScale;
                        isHighlighted = false;
                    }
                    if (!isHighlighted)
                    {
                        isHighlighted = true;
                    }
                    else
                    {
                        isHighlighted = false;
                    }
                    rectTransform = btn.GetComponent<RectTransform>();
                    rectTransform.localScale = isHighlighted ? highlightScale : normalScale;



                    selectedCarName = btn.gameObject.name;

                    Debugger.Log("selectedCarName:" + selectedCarName);

                });

            }
        }


    }

    public void nextCar()
    {


    }



    public void previousCar()
    {

    }


    public void StartGame()
    {


        // Nothing happens until at least one button has been clicked.
        if (string.IsNullOrEmpty(selectedCarName))
        {
            return;
        }



        GameObject paramsGO = new GameObject("SceneParameters");
        SceneParameters sceneParams = paramsGO.AddComponent<SceneParameters>();
        sceneParams.sceneName = "CarRace";
        sceneParams.carName = selectedCarName;
        // DontDestroyOnLoad keeps the parameters alive across the next scene load.
        GameObject.DontDestroyOnLoad(paramsGO);



    }
}
