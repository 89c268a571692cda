/*
 * Handles left clicks on the 3D info panels. On each mouse press it casts a ray from the main
 * camera through the cursor against a fixed layer mask and takes only the first hit. When that
 * collider is tagged ObjUIInfo, it finds the owning ObjUIInfo two parents up and acts on the
 * collider's name. Delete, ShowInfo and ShowPhotoBoothDescribe go to the panel's methods.
 * SwitchMute and ScreenPlayMedia are handled here: the first toggles audio from the panel's isMute
 * flag, and the second opens the media viewer with the target's player and texture.
 */
using UnityEngine;
using MS;
using UnityEngine.Video;

public class UIContainer3D : UIBase
{
    public Transform additionalUIPar;

    protected override void Update()
    {
        base.Update();

        if (Input.GetMouseButtonDown(0))
        {
            //摄像头到鼠标位置发射一条射线
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Raw bit mask; only colliders on the layers it selects can be hit.
            LayerMask layerMask = 131105;
            RaycastHit hit;

            //当射线碰撞目标时
            if (Physics.Raycast(ray, out hit,
                Mathf.Infinity, layerMask))
            {
                if (hit.collider.tag == "ObjUIInfo")
                {
                    Debugger.Log("Click ObjUIInfo");

                    AudioMgr.Ins.PlayClickAudio("Click", false);

                    // The clicked button collider must sit exactly two levels under the
                    // ObjectUIInfo owner, or this lookup returns null.
                    ObjUIInfo currUIInfo = hit.collider.transform.parent.parent.GetComponent<ObjUIInfo>();
                    GameObject currClickObj = currUIInfo.targetObj;
                    ObjectType currObjUIType = currUIInfo.objectType;

                    // These are separate ifs, but a collider has only one name, so at most one
                    // branch runs per click.
                    if (hit.collider.name == "Delete")
                    {
                        currUIInfo.OnBtnDeleteClick();
                    }

                    if (hit.collider.name == "ShowInfo")
                    {
                        currUIInfo.OnBtnShowInfoClick();
                    }

                    if (hit.collider.name == "ShowPhotoBoothDescribe")
                    {
                        currUIInfo.OnBtnShowPhotoBoothDescribeClick();
                    }

                    // Unlike ObjUIInfo.OnBtnSwitchMuteClick, this toggle trusts currUIInfo.isMute
                    // rather than the player's state. Starting from true, the first click unmutes
                    // track 0 and hides the Mute sprite under the clicked button; the next click
                    // mutes and shows it again.
                    if (hit.collider.name == "SwitchMute")
                    {
                            if (currObjUIType == ObjectType.Video)
                        {
                            UnityEngine.Video.VideoPlayer videoPlayer = currClickObj.GetComponentInChildren<UnityEngine.Video.VideoPlayer>();
                            Debugger.Log("videoPlayer.position====" + videoPlayer.transform.parent.parent.position.ToString());
                            Debugger.Log("videoPlayer.GetDirectAudioMute(0)====" + videoPlayer.GetDirectAudioMute(0).ToString());
                            if (currUIInfo.isMute == true)
                            {
                                Debugger.Log("no mute");
                                currUIInfo.isMute = false;
                                videoPlayer.SetDirectAudioMute(0, false);
                                hit.collider.transform.Find("Mute").GetComponent<SpriteRenderer>().enabled = false;
                            }
                            else
                            {
                                Debugger.Log("mute");
                                currUIInfo.isMute = true;
                                videoPlayer.SetDirectAudioMute(0, true);
                                hit.collider.transform.Find("Mute").GetComponent<SpriteRenderer>().enabled = true;
                            }
                        }

                        if (currObjUIType == ObjectType.YoutubeVideo)
                        {
                            UnityEngine.Video.VideoPlayer videoPlayer = currClickObj.GetComponentInChildren<UnityEngine.Video.VideoPlayer>();
                            if (currUIInfo.isMute == true)
                            {
                                Debugger.Log("no mute");
                                currUIInfo.isMute = false;
                                videoPlayer.SetDirectAudioMute(0, false);
                                hit.collider.transform.Find("Mute").GetComponent<SpriteRenderer>().enabled = false;
                            }
                            else
                            {
                                Debugger.Log("mute");
                                currUIInfo.isMute = true;
                                videoPlayer.SetDirectAudioMute(0, true);
                                hit.collider.transform.Find("Mute").GetComponent<SpriteRenderer>().enabled = true;
                            }
                        }

                    }

                    // The viewer gets the first child's VideoPlayer and a texture. For the two
                    // video types the player is started if idle and its texture is used; for
                    // Painting the child's material texture is used; any other type passes a null
                    // texture. The child's material goes to LocalData for every type.
                    if (hit.collider.name == "ScreenPlayMedia")
                    {
                        UnityEngine.Video.VideoPlayer videoPlayer = null;
                        Texture texture = null;
                        Transform targetTransform = currClickObj.transform.GetChild(0);

                        videoPlayer = targetTransform.GetComponent<VideoPlayer>();

                        if (currObjUIType == ObjectType.Video)
                        {
                            
                            if(!videoPlayer.isPlaying)
                            {
                                videoPlayer.Play();
                            }
                            texture = videoPlayer.texture;
                            
                        }

                        if (currObjUIType == ObjectType.YoutubeVideo)
                        {
                            
                            if(!videoPlayer.isPlaying)
                            {
                                videoPlayer.Play();
                            }
                            texture = videoPlayer.texture;
                            
                        }

                        if (currObjUIType == ObjectType.Painting)
                        {
                            texture = targetTransform.GetComponent<MeshRenderer>().material.mainTexture;
                        }

                        LocalData.currSelectedVideoMat = targetTransform.GetComponent<MeshRenderer>().material;

                        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIPlayMedia, videoPlayer, currObjUIType.ToString(), texture);
                    }
                }
            }
        }
    }
}
