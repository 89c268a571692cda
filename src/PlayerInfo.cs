/*
 * Holds a player's display name, avatar object name and offset position, all set together by
 * SetPlayerInfo. Update is empty, so nothing here reads these values each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour
{
    public string playerName = "hello";

    public string playerObjName = "";

    public Vector3 offsetPos;

    private bool isShowPlayerName = false;

    private RaycastHit hit;

    private GameObject lastXRayPlayerObj;

    public Text textPlayerName;

    public void SetPlayerInfo(string playerName, string avatarName, Vector3 pos)
    {
        this.playerName = playerName;
        this.playerObjName = avatarName;
        this.offsetPos = pos;
    }
    
    // Update is called once per frame
    void Update()
    {
       
    }
}
