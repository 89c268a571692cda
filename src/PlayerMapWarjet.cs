/*
 * Makes an icon follow a player for a map view. It sits 10000 units below the player and turns
 * only with the player's yaw; SetPlayerMapWarjetInfo sets the player and the icon colour.
 */
using UnityEngine;

public class PlayerMapWarjet : MonoBehaviour
{
    public SpriteRenderer SpriRendWarjetIcon;
    public Transform player;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (player==null)
        {
            return;
        }
        // Only the Y rotation is copied, so the icon stays level when the player pitches or rolls.
        transform.position = player.position + Vector3.up * -10000;
        transform.eulerAngles = new Vector3(0,player.eulerAngles.y,0);
    }

    public void SetPlayerMapWarjetInfo(Transform player,Color warjetColor)
    {
        this.player = player;
        SpriRendWarjetIcon.color = warjetColor;
    }
}
