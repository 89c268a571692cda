/*
 * Keeps its GameObject alive across scene loads once Start runs.
 */
using UnityEngine;

//使一个物体在场景切换时不销毁  （主要是图片加载用）
public class CrossSceneCopy : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);//使物体不在场景切换时销毁
    }
}
