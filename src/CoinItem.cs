/*
 * Animates a pickup coin. Its child object bobs up and down on an endless tween and spins about
 * world Y every physics step. Once StartMoveToPlayer is called, the child eases toward a point
 * above the player while shrinking to zero over one second, and then the whole coin is destroyed.
 */
using DG.Tweening;
using UnityEngine;

public class CoinItem : MonoBehaviour
{
    public float rotateSpeed = 200;
    public GameObject coinChildObj;
    public float moveSpeed = 10;
    Tween tweenSelfMove;
    Tween tweenScale;
    private void OnEnable()
    {
        // Moves the child's local Y to 0.5 over 1 s and back again; loop count -1 repeats it
        // forever, and the tween is recreated on every enable.
        tweenSelfMove = coinChildObj.transform.DOLocalMoveY(0.5f, 1).SetLoops(-1, LoopType.Yoyo);
    }
    private void FixedUpdate()
    {
        coinChildObj.transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime, Space.World);//按Y轴旋转
        if (isMoveToPlayer && playerTf != null)
        {
            // A lerp factor of 0.2 closes 20% of the remaining gap each step; a 10-unit gap
            // becomes 8, then 6.4. The target sits 0.7 above the player.
            coinChildObj.transform.position = Vector3.Lerp(coinChildObj.transform.position, playerTf.transform.position + Vector3.up * 0.7f, 0.2f);
        }
    }
    bool isMoveToPlayer;
    Transform playerTf;
    public void StartMoveToPlayer(Transform player)
    {
        isMoveToPlayer = true;
        playerTf = player;
        // A repeated call kills the running shrink, so the one-second shrink restarts instead of
        // two tweens competing.
        if (tweenScale != null)
        {
            tweenScale.Kill();
        }
        tweenScale = coinChildObj.transform.DOScale(Vector3.zero, 1).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
