/*
 * Shows the local player's front camera view in a RawImage through a 256×256 render texture
 * created in Awake. Update finds the player, then its MirrorPlayer, then its front camera, one
 * step per frame, so the image only fills after several frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerAppearance : MonoBehaviour
{
    public RawImage rawImgPlayerAppear;

    public RenderTexture rendTextPlayerAppear;

    public Transform player;
    public MirrorPlayer mirrorPlayer;

    public Camera camPlayerFront;

    void Awake()
    {
        // A depth of 0 requests no depth buffer.
        rendTextPlayerAppear = RenderTexture.GetTemporary(256, 256, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
        rawImgPlayerAppear.texture = rendTextPlayerAppear;
    }

    void Update()
    {
        if(player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
        }
        else
        {
            if(mirrorPlayer == null)
            {
                if(player.GetComponent<MirrorPlayer>() != null)
                {
                    mirrorPlayer = player.GetComponent<MirrorPlayer>();
                }
            }
            else
            {
                if (camPlayerFront == null)
                {
                    camPlayerFront = mirrorPlayer.camPlayerFront;
                    // This runs only once, because camPlayerFront is no longer null afterwards.
                    camPlayerFront.targetTexture = rendTextPlayerAppear;
                }
            }
        }
    }

    void OnDisable()
    {
        rendTextPlayerAppear.Release();
    }
}
