/*
 * Builds a new Standard-shader material in Awake with the assigned texture as its main texture;
 * videoPlayer and matIndex are only stored.
 */
using UnityEngine;
using UnityEngine.Video;

public class MediaObjCtrl : MonoBehaviour
{
    //大材质索引
    public int matIndex;

    public VideoPlayer videoPlayer;

    public Texture texture;

    public Material material;

    void Awake()
    {
        //创建一个材质
        Shader shader = Shader.Find("Standard");
        material = new Material(shader);
        material.SetTexture("_MainTex", texture);
    }
}
