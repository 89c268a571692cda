/*
 * Animates a tool that opens a treasure box, choosing its motion by toolType. PlayOpenTreasureAnim
 * chains DOTween steps through OnComplete callbacks. The last step starts a coroutine that opens
 * the cover on the shared server box object and then destroys this tool. Separately, Update spins
 * the tool about its local X axis while isAutoRotate is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TreasureTool : MonoBehaviour
{
    public ToolType toolType;
    private float rotateSpeed = 200f; //旋转速度
    private Tween tweenMove;
    private Tween tweenRotate;
    private Tween tweenScale;
    [System.NonSerialized]
    public bool isAutoRotate = false;

    void Awake()
    {
        
    }
    void Update()
    {
        if (isAutoRotate)
        {
            transform.Rotate(-Vector3.right, Time.deltaTime * rotateSpeed, Space.Self);
        }
    }
    private void OnEnable()
    {
       
    }
    public void PlayRotateAnim()
    {
        switch (toolType)
        {
            case ToolType.Axe:
                break;
            case ToolType.Key:
                    // Only the Key type spins: a one-second eased turn that SetLoops(-1) repeats
                    // forever; an Axe does nothing here.
                    tweenRotate = transform.DORotate(new Vector3(0,-180,90), 1, RotateMode.FastBeyond360).SetEase(Ease.InBack).SetLoops(-1);
                
                break;
        }
       
    }
    public void PlayOpenTreasureAnim()
    {
        switch (toolType)
        {
            case ToolType.Axe:
                // Axe sequence: a one-second move, then two chops of 0.2 s down to -60 and 1.5 s
                // back to -30, so the coroutine starts 4.4 s after the call.
                tweenMove = transform.DOLocalMove(new Vector3(-1.79f, -0.13f, 1.01f), 1).OnComplete(() =>
                {
                    tweenRotate = transform.DOLocalRotate(new Vector3(0, 20, -60), 0.2f).OnComplete(() =>
                    {
                        tweenRotate = transform.DOLocalRotate(new Vector3(0, 20, -30), 1.5f).OnComplete(() =>
                        {
                            tweenRotate = transform.DOLocalRotate(new Vector3(0, 20, -60), 0.2f).OnComplete(() =>
                            {
                                tweenRotate = transform.DOLocalRotate(new Vector3(0, 20, -30), 1.5f).OnComplete(() =>
                                {
                                    StartCoroutine("IEDelayOpenTreasure");
                                });
                            });
                        });
                    });
                });
                // This rotation starts right away and runs alongside the first move, not after it.
                tweenRotate = transform.DOLocalRotate(new Vector3(0, 20, -30), 1);
                break;
            case ToolType.Key:
                // Key sequence: move in for one second, push along Z for one second, then turn to
                // -90 yaw for one second before the coroutine starts.
                tweenMove = transform.DOLocalMove(new Vector3(0, 0.329f, 1.02f), 1).OnComplete(() =>
                {
                    tweenMove = transform.DOLocalMoveZ(0.577f, 1).OnComplete(() =>
                        {
                            tweenRotate = transform.DOLocalRotate(new Vector3(0, -90, 0), 1).OnComplete(() =>
                            {
                                StartCoroutine("IEDelayOpenTreasure");
                            });
                        });
                });
                tweenRotate = transform.DOLocalRotate(new Vector3(-90, -90, 0), 1);
                break;
        }


    }

    IEnumerator IEDelayOpenTreasure()
    {

        yield return new WaitForSeconds(0.5f);
        // The cover opens 0.5 seconds after the sequence ends, and the tool is destroyed one
        // second later.
        NetData.serverTreasureBoxObj.GetComponent<TreasureBoxItem>().OpenTreaCover();
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);

    }
 
}
