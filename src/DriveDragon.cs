/*
 * Toggles a behind camera with the C key. The first press activates camBehind, and Update then
 * copies only its position, not its rotation, onto the main camera each frame. The second press
 * hides it and resets the cycle to 0. Every frame the main camera's local Z rotation is forced to
 * 0.
 */
using UnityEngine;

public class DriveDragon : MonoBehaviour
{
    public GameObject targetObj;
    public Camera camBehind;
    int camIndex;
    public Transform clonePlayerRoot;
    [System.NonSerialized]
    public GameObject clonePlayerObj;
    private Vector2 oldPosition1;
    private Vector2 oldPosition2;

    void OnEnable()
    {
        camIndex = 0;
        if (camBehind.gameObject.activeSelf)
        {
            camBehind.gameObject.SetActive(false);
        }
    }


    private void Update()
    {
        if (camIndex == 1)
        {
            if (camBehind.gameObject.activeSelf)
            {
                Camera.main.transform.position = camBehind.transform.position;
            }
        }
        Camera.main.transform.localEulerAngles = new Vector3(Camera.main.transform.localEulerAngles.x, Camera.main.transform.localEulerAngles.y, 0f);
        if (Input.GetKeyDown(KeyCode.C))
        {
            camIndex++;
            if (camIndex == 1)
            {
                camBehind.gameObject.SetActive(true);
            }
            if (camIndex >= 2)
            {
                camBehind.gameObject.SetActive(false);
                camIndex = 0;
            }
        }
    }
}
