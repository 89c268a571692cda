/*
 * Draws a player's name label next to a target object and shows it only when that object is
 * active, in front of the camera and within 200 units of the local player. Update first waits for
 * the local player object and then for its MirrorPlayer component, returning early each frame
 * until both are found. Only after that does it place the label. SetPlayerUIScreen supplies the
 * id, name text and target; without a target the label stays at zero scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerUIScreen : MonoBehaviour
{
    public string playerId;
    public Text textPlayerName;
    public RectTransform rectContainerTf;
    [System.NonSerialized]
    public GameObject targetObj;
    [System.NonSerialized]
    public GameObject playerObj;
    [System.NonSerialized]

    public MirrorPlayer mirrorPlayer;
    /// <summary>
    /// Taken from the container in Awake, so rectContainerTf must already be assigned and carry a
    /// CanvasGroup.
    /// </summary>
    private CanvasGroup canvasGroup;
    public RenderTexture rendTextPlayerAppear;

    private void Awake()
    {
        canvasGroup = rectContainerTf.GetComponent<CanvasGroup>();
    }

    // Update is called once per frame
    void Update()
    {

        // The first frame only caches the local player and returns, so the label is positioned
        // from the next frame on.
        if (playerObj == null)
        {
            playerObj = PlayerRolesMaster.Ins.localPlayer.gameObject;
            return;
        }
        if (mirrorPlayer == null)
        {
            if (playerObj.GetComponent<MirrorPlayer>() != null)
            {
                mirrorPlayer = playerObj.GetComponent<MirrorPlayer>();
            }
            return;
        }

        if (targetObj != null && playerObj != null && rectContainerTf != null)
        {
            if (!targetObj.activeSelf)
            {
                rectContainerTf.transform.localScale = Vector3.one * 0;
            }
            else
            {
                float pNameScaleX = targetObj.transform.localScale.x;

                // The label faces the target's rotation turned 90 degrees about the Y axis.
                rectContainerTf.transform.eulerAngles = targetObj.transform.eulerAngles + new Vector3(0, 90, 0);
                if (IsInFront(targetObj.transform))
                {
                    Vector3 p = targetObj.transform.position;
                    // The label sits ahead of the target along its forward axis by half its X
                    // scale plus 0.5; for example, an X scale of 3 puts it 2 units away.
                    rectContainerTf.position = p + targetObj.transform.forward * ((float)pNameScaleX / 2f + 0.5f);
                    rectContainerTf.transform.localScale = Vector3.one * 0.01f;
                }
                else
                {
                    rectContainerTf.transform.localScale = Vector3.one * 0;
                    canvasGroup.alpha = 0;
                }

                // A fade tween is started on every frame, so crossing the 200-unit boundary
                // changes direction within half a second.
                if (Vector3.Distance(targetObj.transform.position, playerObj.transform.position) < 200)
                {
                    canvasGroup.DOFade(1, 0.5f);
                }
                else
                {
                    canvasGroup.DOFade(0, 0.5f);
                    rectContainerTf.transform.localScale = Vector3.one * 0;
                }
            }
        }
        else
        {
            rectContainerTf.transform.localScale = Vector3.one * 0;
        }
    }

    public void SetPlayerUIScreen(string playerId, string playerName, GameObject targetObj)
    {
        this.playerId = playerId;
        textPlayerName.text = playerName;
        this.targetObj = targetObj;
    }

    public bool IsInFront(Transform target)
    {
        // A positive dot product means the target lies within 90 degrees of the camera's view
        // direction; a target exactly at the camera gives zero and counts as not in front.
        Vector3 relativePos = (target.position - Camera.main.transform.position).normalized;
        if (Vector3.Dot(Camera.main.transform.forward, relativePos) > 0)
        {
            return true;
        }
        return false;
    }
}
