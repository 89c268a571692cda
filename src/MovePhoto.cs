/*
 * Lets a user drag or rotate a placed image object with the mouse and records its transform and
 * geographic coordinate in the static ImageConstants fields. Start finds the dropdown shown while
 * editing; OnMouseDown, which Unity runs as a coroutine on click, decides from the object's name
 * and the local player's state whether editing is allowed. While the left button is held it moves
 * or rotates the object each fixed step and calls GetCoordinate to turn its position into latitude
 * and longitude.
 */
using Mirror;
using Photon.Pun;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class MovePhoto : MonoBehaviour
{
    Ray ra;
    private RaycastHit hit;
    private bool is_element = false;
    private int flag;
    GameObject Element;
    /// <summary>
    /// First child of the DP1 object, made visible when a drag starts; it stays null when DP1 is
    /// absent, and dragging then proceeds without it.
    /// </summary>
    private GameObject dropDownList;

    // Start is called before the first frame update
    void Start()
    {
        GameObject Canvas2DFunction = GameObject.Find("DP1");
        if (Canvas2DFunction != null)
        {
            dropDownList = Canvas2DFunction.transform.GetChild(0).gameObject;
            Debugger.Log("MovePhoto dropDownList  transform.name:" + transform.name + " ImageConstants.imageId:" + ImageConstants.imageId);
        }
        else
        {
            Debugger.Log("cannot find Canvas2DFunction/dropDownList");
        }
    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Converts the object's local x and z, the horizontal plane, to a geographic position relative
    /// to the map centre and scale held in MathCalc; the result's x is stored as latitude and y as
    /// longitude. Failures are logged and leave the previous values in place.
    /// </summary>
    private void GetCoordinate()
    {
        try
        {
            Mapbox.Utils.Vector2d mPos = Mapbox.Unity.Utilities.VectorExtensions.GetGeoPosition(new UnityEngine.Vector2(transform.localPosition.x, transform.localPosition.z), MathCalc.CenterMercator, MathCalc.WorldRelativeScale);
            string lng = mPos.y.ToString();
            string lat = mPos.x.ToString();
            ImageConstants.imagelat = lat;
            ImageConstants.imagelng = lng;
        }
        catch (Exception e)
        {
            Debugger.Log("GetCoordinate  error!  error: " + e.ToString());
        }
    }



    /// <summary>
    /// Returning IEnumerator makes Unity run this as a coroutine, so the loop below can span frames
    /// while the button stays down.
    /// </summary>
    IEnumerator OnMouseDown()
    {
        bool isMoveImage = false;
        try
        {
            String fullName = this.transform.name;
            ImageConstants.fullName = fullName;

            Debugger.Log(" transform.name:" + this.transform.name + " ImageConstants.imageName:" + ImageConstants.imageName);
            // Names of the form "imageId|userId" carry the owner: for "12|abc" imageId is "12" and
            // imageUserId "abc", and moving is allowed only when "abc" equals the current user.
            // Names without a bar leave the stored ids unchanged.
            if (fullName.Split("|").Length > 1)
            {
                string imageId = fullName.Split("|")[0];
                string imageUserId = fullName.Split("|")[1];
                Debugger.Log(" name:" + this.transform.name + " imageId:" + imageId + " imageUserId:" + imageUserId + " CurrentUserId" + GameStart.CurrentUserId + " SessionId:" + GameStart.SessionId);
                ImageConstants.imageId = imageId;
                ImageConstants.imageUserId = imageUserId;

                if (imageUserId.Equals(GameStart.CurrentUserId))
                {
                    Debugger.Log("imageId :" + imageId + "imageUserId:" + imageUserId + " GameStart.CurrentUserId:" + GameStart.CurrentUserId + "  isMoveImage = true ");
                    isMoveImage = true;
                }
                else
                {
                    Debugger.Log("imageId :" + imageId + "imageUserId:" + imageUserId + " GameStart.CurrentUserId:" + GameStart.CurrentUserId + "  isMoveImage = falese ");
                }
            }
            else
            {
                Debugger.Log(" transform.name:" + this.transform.name + " ImageConstants.imageId:" + ImageConstants.imageId);
            }
        }
        catch (Exception)
        {
            Debugger.Log("OnMouseDown error! ImageConstants.imageId:" + ImageConstants.imageId);
        }

        var m_LocalPlayer = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
        // Regardless of ownership, editing is also allowed in the GROUND scene when the local
        // player is neither flying nor driving a car controller.
        if (m_LocalPlayer.currPlayerState != "Fly" && LocalData.currSceneName == "GROUND" && m_LocalPlayer.rCCP_CarController == null)
        {
            isMoveImage = true;
        }
        if (isMoveImage)
        {
            Vector3 targetScreenPos = Camera.main.WorldToScreenPoint(transform.position);
            // Gap between the object and the cursor's world point at the object's screen depth, so
            // dragging keeps the grabbed point under the cursor instead of snapping the object's
            // centre to it.
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, targetScreenPos.z));
            if (dropDownList != null)
            {
                if (!dropDownList.activeSelf)
                {
                    dropDownList.SetActive(true);
                }
            }
            while (Input.GetMouseButton(0)) //长按鼠标左键一直触发。
            {
                if (Input.GetKey(KeyCode.LeftControl))
                {
                    // Turns about the vertical axis at 25 degrees per second; with a deltaTime of
                    // 0.02 that is 0.5 degrees per step.
                    transform.RotateAround(transform.position, Vector3.up, 25.0f * Time.deltaTime);

                    // Holds the world position, formatted like "(1 ,2 ,3)"; rotation uses local
                    // Euler angles and scale the local scale.
                    string slocalPosition = "(" + gameObject.transform.position.x + " ," + gameObject.transform.position.y + " ," + gameObject.transform.position.z + ")";
                    string slocalRotation = "(" + gameObject.transform.localEulerAngles.x + " ," + gameObject.transform.localEulerAngles.y + " ," + gameObject.transform.localEulerAngles.z + ")";
                    string slocalScale = "(" + gameObject.transform.localScale.x + " ," + gameObject.transform.localScale.y + " ," + gameObject.transform.localScale.z + ")";
                    GetCoordinate();
                    ImageConstants.imageposition = slocalPosition;
                    ImageConstants.imagerotation = slocalRotation;
                    ImageConstants.imagelocalScale = slocalScale;

                    Debugger.Log("transform name:" + transform.name + " position:" + slocalPosition + " rotation:" + slocalRotation + " localScale:" + slocalScale);
                }
                else
                {
                    Vector3 mousePosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, targetScreenPos.z);
                    // Reusing targetScreenPos.z keeps the object at the same depth from the
                    // camera, so it moves in a plane facing the camera.
                    Vector3 objPos = Camera.main.ScreenToWorldPoint(mousePosition) + offset;
                    // The object is marked as the current selection only while being moved, not
                    // while being rotated.
                    LocalData.currSelectAddImgFrame = transform.gameObject;
                    transform.position = objPos;

                    string slocalPosition = "(" + gameObject.transform.position.x + " ," + gameObject.transform.position.y + " ," + gameObject.transform.position.z + ")";
                    string slocalRotation = "(" + gameObject.transform.localEulerAngles.x + " ," + gameObject.transform.localEulerAngles.y + " ," + gameObject.transform.localEulerAngles.z + ")";
                    string slocalScale = "(" + gameObject.transform.localScale.x + " ," + gameObject.transform.localScale.y + " ," + gameObject.transform.localScale.z + ")";
                    GetCoordinate();

                    ImageConstants.imageposition = slocalPosition;
                    ImageConstants.imagerotation = slocalRotation;
                    ImageConstants.imagelocalScale = slocalScale;
                }

                // Waits for the next fixed update before reading the mouse again; releasing the
                // button ends the loop and the coroutine.
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
