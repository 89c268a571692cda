/*
 * Once, at start, moves this UI element to the player's screen position, offset by half the
 * element's width and height.
 */
using UnityEngine;

public class ChatGptPosition : MonoBehaviour
{
    public Transform playerTransform; // 玩家对象的Transform组件

    private void Start()
    {
        CenterObject();
    }

    private void CenterObject()
    {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;

        RectTransform rectTransform = GetComponent<RectTransform>();
        float objectWidth = rectTransform.rect.width;
        float objectHeight = rectTransform.rect.height;

        // Uses the player's screen point, moved by half this rect's
        // size.
        Vector3 playerPosition = playerTransform.position;
        Vector2 screenPosition = Camera.main.WorldToScreenPoint(playerPosition);

        // The z value comes from the player's world position, not from the screen-point depth.
        transform.position = new Vector3(screenPosition.x + objectWidth / 2, screenPosition.y + objectHeight / 2, playerPosition.z);
    }
}
