using UnityEngine;
using UnityEngine.SceneManagement;
using Mirror;
using UnityEngine.EventSystems;

public class CarRaceMaster : MonoBehaviour
{
    public static CarRaceMaster Ins;
    /// <summary>
    /// Stays empty if no SceneParameters object was found.
    /// </summary>
    public string selectedCarName = string.Empty;

    GameObject selectedCar;

    void Awake()
    {
        // Each new instance's Awake overwrites this, so the latest one wins.
        Ins = this;

        // GameObject.Find matches by name and only finds active objects.
        GameObject SceneParameters = GameObject.Find("SceneParameters");

        // Check if the SceneParameters object exists
        if (SceneParameters != null)
        {
            // Retrieve and use the stored parameters from the SceneParameters object
            SceneParameters sceneParams = SceneParameters.GetComponent<SceneParameters>();
            Debugger.Log("Player Name: " + sceneParams.playerName + ", Level: " + sceneParams.sceneName);
            selectedCarName = sceneParams.carName;
            // Clean up the SceneParameters object after use
            Destroy(SceneParameters);
        }
    }

    void Update()
    {

    }

}
