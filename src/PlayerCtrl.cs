/*
 * Moves the object from WASD relative to its own facing and plays a Run clip when a legacy
 * Animation component is present. SetPlayerPos teleports it.
 */
using DG.Tweening;
using Mirror;
using MS;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCtrl : SingletonMono<PlayerCtrl>
{
    public float moveSpeed = 5f;

    public PlayerType playerType = PlayerType.None;

    public enum PlayerType
    {
        None,

        WuRenJi,

        ZhiShengJi,

        Human
    }

    

    void Update()
    {
        // Keys are checked independently, so W with D moves diagonally at about 1.41 times
        // moveSpeed, and W with S cancel out.
        if (Input.GetKey(KeyCode.W))
        {
            PlayMove(transform.forward);
        }
        if (Input.GetKey(KeyCode.S))
        {
            PlayMove(-transform.forward);
        }

        if (Input.GetKey(KeyCode.A))
        {
            PlayMove(-transform.right);
        }

        if (Input.GetKey(KeyCode.D))
        {
            PlayMove(transform.right);
        }
    }

    private void PlayMove(Vector3 direction)
    {
        if(GetComponent<Animation>() != null)
        {
            GetComponent<Animation>().Play("Run");
        }

        // Translate defaults to local space, so world space is given for the world-space forward
        // and right passed here.
        transform.Translate(direction * moveSpeed * Time.deltaTime, Space.World);
    }

    public void SetPlayerPos(Vector3 pos)
    {
        transform.position = pos;
    }
}
