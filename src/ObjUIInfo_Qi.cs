/*
 * Shows a mesh label only while the object tagged NetPlayer is within displayDistance, enabling or
 * disabling its renderer and collider when the distance crosses that limit. While shown, the label
 * stays upright and turns about y so that its forward axis points away from the player.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Mirror;
using UnityEngine.Video;



public class ObjUIInfo_Qi : MonoBehaviour
{
    public Transform myTrans;
    public Transform pivot;
    public MeshRenderer meshRenderer;
    public Collider collider_;
    public float displayDistance = 3;

    public bool isActive = true;

    Transform playerTrans;

    public void Init()
    {
        // Shifts myTrans by its own offset from pivot, mirroring it across pivot. With myTrans at
        // (1,0,0) and pivot at (0,0,0), it ends at (2,0,0). Every call repeats the shift.
        myTrans.position += myTrans.position - pivot.position;
    }

    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        if (playerTrans == null)
        {
            // A scene with no object tagged NetPlayer leaves the label as it is, and the search is
            // retried every frame until one exists.
            GameObject player = GameObject.FindWithTag("NetPlayer");
            if (player == null)
                return;
            playerTrans = player.transform;
        }

        // isActive guards the calls, so Open and Close run only when the state changes.
        if (Vector3.Distance(myTrans.position, playerTrans.position) > displayDistance)
        {
            if (isActive == true)
                Close();
        }
        else
        {
            if (isActive == false)
                Open();
        }
        if (isActive)
        {
            myTrans.LookAt(playerTrans.transform);
            myTrans.eulerAngles = new Vector3(0, myTrans.eulerAngles.y + 180f, 0);
        }

    }


    private void Open()
    {
        isActive = true;
        meshRenderer.enabled = true;
        collider_.enabled = true;
    }

    private void Close()
    {
        isActive = false;
        meshRenderer.enabled = false;
        collider_.enabled = false;
    }
}
