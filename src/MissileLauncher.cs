/*
 * Spawns smoke trails as children of missiles. Other code reaches the launcher through Ins, which
 * holds the most recently awakened instance.
 */
using UnityEngine;

/// <summary>
/// 导弹发射器：给飞行中的导弹、炸弹加上尾烟。
/// </summary>
public class MissileLauncher : MonoBehaviour
{
    public static MissileLauncher Ins { get; private set; }

    public GameObject smokeTrailPrefab;

    private void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// 在导弹尾部生成尾烟，随导弹移动、随导弹销毁。
    /// </summary>
    public GameObject CreateSmokeTrail(Transform missile)
    {
        if (smokeTrailPrefab == null || missile == null)
            return null;
        // As a child of the missile, the trail follows it and is destroyed with it. Zeroing the
        // local position and rotation puts the trail at the missile's pivot.
        GameObject trail = Instantiate(smokeTrailPrefab, missile);
        trail.transform.localPosition = Vector3.zero;
        trail.transform.localRotation = Quaternion.identity;
        return trail;
    }
}
