/*
 * Hides the emoji panel on any left click, except a click on UI that leaves an object selected,
 * such as a button, which keeps it open.
 */
using UnityEngine;
using UnityEngine.UI;
public class EmojiWin : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) //是否点击UI
            {

                GameObject pObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;

                if (pObj == null)
                    gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
