/*
 * Each time it is enabled, activates only the entry in contents whose name equals
 * LocalData.currSceneName and deactivates the rest.
 */
using UnityEngine;

public class ModeContent : MonoBehaviour
{
    public GameObject[] contents;

    void OnEnable()
    {
        for (int i=0;i<contents.Length;i++)
        {
            if (contents[i].name==LocalData.currSceneName)
            {
                contents[i].gameObject.SetActive(true);
            }
            else
            {
                contents[i].gameObject.SetActive(false);
            }
        }
    }
}
