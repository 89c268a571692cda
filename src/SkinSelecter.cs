/*
 * Runs a character pick screen. Each frame a held left click raycasts from the mouse. A hit other
 * than an object named Plane is moved under the scene's CrossSceneObject, and isSelectedUser is
 * set. The coroutine started in Start waits for that flag and then loads a map scene chosen by
 * GameStart.isMapbox. Mouse-driven camera control runs after the pick on every frame.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MS;
using System.Collections;

public class SkinSelecter : MonoBehaviour
{
    public float smooth = 3f;
    float temp = 0.05f;
    Vector2 p1, p2, p3, p4;
    Transform currentObject;
    private Vector3 mouse3DPosition;
    private bool isSelectedUser;

    void CameraRotate_Mouse()
    {
        if (Input.GetMouseButton(1))        //按下右键，水平旋转视野
        {

            Debugger.Log(Input.GetAxis("Mouse X") + "ddd" + Input.GetAxis("Mouse Y"));

            temp = Input.GetAxis("Mouse X");
            // A still mouse reads as zero; using 0.02 instead keeps the view turning by 6 × 0.02 =
            // 0.12 degrees per frame while the button is held.
            if(temp == 0)
            {
                temp = 0.02f;
            }
            // Orbits the world origin: horizontally about world up, vertically about the camera's
            // own right axis.
            Camera.main.transform.RotateAround(new Vector3(0, 0, 0), Vector3.up, 6f * temp);


            temp = Input.GetAxis("Mouse Y");
            if (temp == 0)
            {
                temp = 0.02f;
            }
            Camera.main.transform.RotateAround(new Vector3(0, 0, 0), Camera.main.transform.right, 6f * temp);
        }

        if (Input.mouseScrollDelta.y != 0)        //滚动鼠标中键缩放视野
        {
            
             // Translate works in the camera's local space, so a wheel delta of 1 moves 0.5 units
             // along the view direction and a negative delta moves back.
             Camera.main.transform.Translate(Vector3.forward * Input.mouseScrollDelta.y * 0.5f);
        }
        if (Input.GetMouseButton(2))             //按下鼠标中键移动视野
        {

            
            
                // Pans opposite to mouse motion, 0.5 units per axis unit.
                Camera.main.transform.Translate(-Vector3.right * Input.GetAxis("Mouse X") * 0.5f);
                Camera.main.transform.Translate(-Vector3.up * Input.GetAxis("Mouse Y") * 0.5f);
            
        }
    }

    // Start is called before the first frame update
    private void Start()
    {
        StartCoroutine(LoadNextScene());

    }

    private bool IsSelected()
    {
        return isSelectedUser;
    }

    IEnumerator LoadNextScene()
    {
        // WaitUntil checks the flag once per frame, so the scene loads on the frame after a valid
        // pick at the earliest.
        yield return new WaitUntil(IsSelected);

        // Load next scene
        if (GameStart.isMapbox)
        {
            SceneMgr.Ins.LoadScene("PlayerMapsMapBox", LoadSceneMode.Single);
        }
        else
        {
            SceneMgr.Ins.LoadScene("PlayerMaps", LoadSceneMode.Single);
        }

    }


    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Debug.DrawRay(ray.origin, ray.direction * 100, Color.yellow);
            if (Physics.Raycast(ray, out RaycastHit hit))
            {
                // Every hit is kept here, even one rejected below.
                currentObject = hit.transform;

                Debugger.Log("11111111111111111" + currentObject.name);

                var CrossSceneObject = GameObject.Find("CrossSceneObject");

                // Selection needs an object named CrossSceneObject to exist; names are compared
                // after trimming spaces.
                if (CrossSceneObject!=null && currentObject.name.Trim()!= "Plane")
                {
                    
                    // Reparenting keeps the picked object's world pose; later clicks can still
                    // move other objects under it.
                    currentObject.parent =  CrossSceneObject.transform;

                    isSelectedUser = true;
                }
            }
        }

        CameraRotate_Mouse();

    }
}
