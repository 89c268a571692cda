/*
 * Watches a thrown die until it comes to rest and then reports which face points up. Once InitDice
 * arms detection, FixedUpdate compares the die's position with where it was one interval earlier.
 * When the movement falls to the threshold or below, detection stops and GetUpSide is logged.
 */
using DG.Tweening;
using UnityEngine;

public class DiceCtrl : MonoBehaviour
{
    public Transform[] sides;

    [System.NonSerialized]
    public bool isStartDetect;
    float currTime;

    Vector3 lastPos = Vector3.zero;
    Vector3 currPos = Vector3.zero;
    //短距离(距离小于此距离就代表停止)
    float minMoveDistance = 0.01f;
    //两帧之间相隔的时间
    float timeInterval = 1.0f;
    //-----------------------------
    public void InitDice()
    {
        // Both positions start at the current spot, so the first comparison measures a full
        // interval of motion.
        isStartDetect = true;
        currPos = transform.position;
        lastPos = currPos;
    }

    void FixedUpdate()
    {
        if (isStartDetect)
        {
            currTime += Time.deltaTime;

            currPos = transform.position;

            if (currTime >= timeInterval)
            {
                // lastPos is refreshed once per interval, so this compares positions a full
                // interval apart.
                if (Vector3.Distance(currPos, lastPos) <= minMoveDistance)
                {
                    isStartDetect = false;
                    int upSideIndex = GetUpSide();
                    Debugger.Log("upSideIndex====" + upSideIndex + "    " + transform.localPosition.ToString());
                }
                // The timer restarts whether or not the die stopped, so each check window is a
                // fresh second.
                currTime = 0;
                lastPos = currPos;
            }
        }
    }
    /// <summary>
    /// Picks the side transform whose local up is closest to world up, which means the largest dot
    /// product (1 means straight up). The side's name is parsed as its face number, so every side
    /// must be named with an integer or int.Parse throws. With an empty array the result is 1.
    /// </summary>
    public int GetUpSide()
    {
        Transform maxSide = null;
        float maxDot = -1f;

        foreach (Transform side in sides)
        {
            float dot = Vector3.Dot(side.up, Vector3.up);
            if (dot > maxDot)
            {
                maxDot = dot;
                maxSide = side;
            }
        }

        if (maxSide != null)
        {
            return int.Parse(maxSide.name);
        }
        return 1;
    }
}
