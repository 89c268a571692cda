/*
 * Drives a floating name, crosshair and health bar over a target object. SetPlayerUIInfo hands the
 * caller this panel's own Text and Image components through ref parameters so the caller can drive
 * them. SetEnemyUIInfo fills them in itself, turns the crosshair and health bar on and colours
 * everything red. When isFollowTarget is set, Update picks up the local player if needed and
 * projects the target's position to the screen. It shows the panel only when the target is active
 * and in front of the camera.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class PlayerUIInfo : MonoBehaviour
{
    public RectTransform rectTf;
    public Text txtPlayerName;
    public Image imgTargetCrossHair;
    public Image imgPlayerHp;

    public GameObject targetObj;
    public GameObject playerObj;
    public bool isFollowTarget;
    public GameObject playerHpObj;

    public Vector3 offsetPos = Vector3.zero;

    /// <summary>
    /// The ref arguments are overwritten with this panel's components; the values the caller passed
    /// in are not read.
    /// </summary>
    public void SetPlayerUIInfo(bool isFollowTarget, GameObject target, ref Text playerName, ref Image targetCrossHair, ref Image playerHp)
    {
        this.isFollowTarget = isFollowTarget;
        targetObj = target;
        playerName = txtPlayerName;
        targetCrossHair = imgTargetCrossHair;
        playerHp = imgPlayerHp;
    }

    public void SetEnemyUIInfo(bool isFollowTarget, GameObject target, string enemyName)
    {
        this.isFollowTarget = isFollowTarget;
        targetObj = target;
        txtPlayerName.text = enemyName;
        imgTargetCrossHair.gameObject.SetActive(true);
        playerHpObj.SetActive(true);

        SetColor(Color.red);
    }

    public void UpdateEnemyHpUI(float currHp, float maxHp)
    {
        // Gives the fill as a fraction, for example 30 of 120 is 0.25. A maxHp of zero makes a
        // float division by zero.
        imgPlayerHp.fillAmount = (float)currHp / maxHp;
    }

    public void SetColor(Color color)
    {
        txtPlayerName.color = color;
        imgPlayerHp.color = color;
        imgTargetCrossHair.color = color;
    }

    void Update()
    {
        if (!isFollowTarget)
        {
            return;
        }

        // The local player is picked up lazily, so the panel keeps waiting until PlayerRolesMaster
        // has one.
        if (playerObj == null && PlayerRolesMaster.Ins.localPlayer != null)
        {
            playerObj = PlayerRolesMaster.Ins.localPlayer.gameObject;
        }

        if (targetObj != null && playerObj != null && rectTf != null)//处于加载资源场景中不显示
        {
            if (!targetObj.activeSelf)
            {
                rectTf.transform.localScale = Vector3.one * 0f;
                return;
            }
            rectTf.transform.localScale = Vector3.one * 1f;

            if (IsInFront(targetObj.transform))
            {
                // offsetPos is added in world space before projecting. Unlike the object panel,
                // there is no distance fade; visibility depends only on being in front of the
                // camera.
                Vector2 position = Camera.main.WorldToScreenPoint(targetObj.transform.position + offsetPos);
                rectTf.position = position;
                rectTf.GetComponent<CanvasGroup>().alpha = 1;
            }
            else
            {
                rectTf.GetComponent<CanvasGroup>().alpha = 0;
            }
        }
        else
        {
            rectTf.transform.localScale = Vector3.one * 0f;
        }
    }

    public bool IsInFront(Transform target)
    {
        //像机到Obj的向量
        Vector3 camToTargetVector = (target.position - Camera.main.transform.position).normalized;
        //如果两个向量之间的点乘为正则说明在正前方。(点乘为两个向量的余弦值，不理解可以百度一下。反正余弦为正则是在正前方。为负则相反。)
        if (Vector3.Dot(Camera.main.transform.forward, camToTargetVector) > 0)
        {
            return true;
        }
        return false;
    }
}
