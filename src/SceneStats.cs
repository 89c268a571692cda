/*
 * Measures frames per second in windows of at least 0.2 seconds and writes the rate to a text
 * field. It pauses while the local player is loading. The first frame only looks up the local
 * player and its MirrorPlayer, then returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneStats : MonoBehaviour
{
    public Text txtFPS;
    public Text txtTris;
    public Text txtVerts;

    private float updateShowDeltaTime;
    private int frameUpdate;
    private float fps;
    private Transform player;
    private MirrorPlayer mirrorPlayer;

    // Update is called once per frame
    private void Update()
    {
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            mirrorPlayer = player.GetComponent<MirrorPlayer>();
            return;
        }
        // While loading, neither frames nor time are added, so loading pauses never lower the
        // shown rate.
        if (!mirrorPlayer.isLoading)
        {
            frameUpdate++;
            updateShowDeltaTime += Time.deltaTime;
            if (updateShowDeltaTime >= 0.2)
            {
                // Frames divided by the elapsed time; 12 frames in 0.2 seconds shows 60.
                fps = frameUpdate / updateShowDeltaTime;
                updateShowDeltaTime = 0;
                frameUpdate = 0;
                txtFPS.text = "FPS:" + fps.ToString();
            }
        }
    }
}
