/*
 * Fades every Light under a treasure to intensity 1 or 0 and scales every ParticleSystem's object
 * to one or zero, each over one second; TreasureBoxItem calls it with false as treasures fly to
 * the player.
 */
using UnityEngine;
using DG.Tweening;

public class TreasureItem : MonoBehaviour
{
    public void PlayLightAndEffectAnim(bool isShow)//宝藏飞向玩家时，灯光和粒子特效消失
    {
        float intensity = 0f;
        Vector3 effectScale = Vector3.zero;
        if (isShow)
        {
            intensity = 1f;
            effectScale = Vector3.one;
        }
        else
        {
            intensity = 0f;
            effectScale = Vector3.zero;
        }
        // Only active components are found, since includeInactive is left at its default.
        Light[] lightArr = gameObject.GetComponentsInChildren<Light>();//宝藏灯光
        if (lightArr.Length != 0)
        {
            for (int i = 0; i < lightArr.Length; i++)
            {
                lightArr[i].DOIntensity(intensity, 1.0f);
            }
        }
        ParticleSystem[] particleSystemArr = gameObject.GetComponentsInChildren<ParticleSystem>(); //宝藏粒子特效
        if (particleSystemArr.Length != 0)
        {
            for (int i = 0; i < particleSystemArr.Length; i++)
            {
                particleSystemArr[i].gameObject.transform.DOScale(effectScale, 1.0f);
            }
        }

    }


}
