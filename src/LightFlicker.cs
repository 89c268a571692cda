/*
 * Varies this object's Light intensity each frame while flicker is true, starting from the
 * intensity read once in Awake.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour
{
    public bool flicker = true;
    public float flickerIntensity = 0.5f;
    float baseIntensity;
    Light lightComp;

    // Use this for initialization
    void Awake ()
    {
        lightComp = gameObject.GetComponent<Light>();
        baseIntensity = lightComp.intensity;
    }

    // Update is called once per frame
    void Update ()
    {
        if (flicker)
        {
            float noise = Mathf.PerlinNoise(Random.Range(0.0f, 1000.0f), Time.time);
            // Lerp maps noise 0 to base minus flickerIntensity and 1 to base, so base 1 with
            // defaults gives 0.5 to 1.
            lightComp.intensity = Mathf.Lerp(baseIntensity - flickerIntensity, baseIntensity, noise);
        }
    }

}
