/*
 * Saves the custom images placed in the entered space. On confirm it rebuilds the template's image
 * list from the active CustomImg objects under the current space object. It then serializes the
 * whole template to JSON and sends it with the space id. The panel shows a success tip and closes
 * only when the update callback runs.
 */
using MS;
using UnityEngine.UI;


public class UISaveCustomImg : UIBase
{
    public Button btnConform;
    public Button btnCancel;

    protected override void Awake()
    {
        base.Awake();
        btnConform.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            var localPlayer = PlayerRolesMaster.Ins.localPlayer;

            // Each of these three guards returns silently and leaves the panel open: when there is
            // no local player, no MirrorPlayer, or the player is not inside a space.
            if (localPlayer == null)
            {
                return;
            }

            if (localPlayer.GetComponent<MirrorPlayer>() == null)
            {
                return;
            }

            if (!localPlayer.GetComponent<MirrorPlayer>().isEnterSpace)
            {
                return;
            }

            // LocalData.currEnterSpaceObj must be set whenever isEnterSpace is true, because it is
            // read without a null check.
            SpaceTemplate spaceTemplateScript = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>();
            string spaceId = spaceTemplateScript.spaceId;
            ObjectCtrl[] objectCtrl = LocalData.currEnterSpaceObj.GetComponentsInChildren<ObjectCtrl>();
            spaceTemplateScript.templateData.customImg.Clear();   // 空间里现有的图片即全部：否则载入时的那份仍在，每次保存都多一份
            if (objectCtrl.Length != 0)
            {
                for (int i = 0; i < objectCtrl.Length; i++)
                {
                    // Only active objects of type CustomImg are saved; other object types under
                    // the space keep whatever their template lists already hold.
                    if (objectCtrl[i].gameObject.activeSelf && objectCtrl[i].objectType == ObjectType.CustomImg)
                    {
                        var customImgData = new CustomImgData();
                        customImgData.customImgID = objectCtrl[i].fileID;
                        customImgData.customImgName = objectCtrl[i].spaceObjName;
                        customImgData.objectType = objectCtrl[i].objectType;
                        customImgData.imgURL = objectCtrl[i].imgURL;
                        customImgData.openSeaURL = objectCtrl[i].openSeaURL;

                        // Transforms are stored relative to each object's parent, not in world
                        // coordinates.
                        customImgData.posData.posX = objectCtrl[i].transform.localPosition.x;
                        customImgData.posData.posY = objectCtrl[i].transform.localPosition.y;
                        customImgData.posData.posZ = objectCtrl[i].transform.localPosition.z;

                        // Euler angles are stored in degrees, as Unity reports them.
                        customImgData.rotaData.rotaX = objectCtrl[i].transform.localEulerAngles.x;
                        customImgData.rotaData.rotaY = objectCtrl[i].transform.localEulerAngles.y;
                        customImgData.rotaData.rotaZ = objectCtrl[i].transform.localEulerAngles.z;

                        //拿scale的x方向，因为x和y是相等的
                        customImgData.scale = objectCtrl[i].transform.localScale.x;

                        if (objectCtrl[i].objectType == ObjectType.CustomImg)
                        {
                            customImgData.describe = objectCtrl[i].describe;
                            customImgData.url = objectCtrl[i].url;
                            customImgData.seo = objectCtrl[i].seo;
                            customImgData.productPrice = objectCtrl[i].productPrice;
                        }

                        // templateData.customImg was cleared above, so each image is in it once.
                        spaceTemplateScript.templateData.customImg.Add(customImgData);
                    }
                }
            }

            // The whole template is sent, not only the image list.
            string result = Newtonsoft.Json.JsonConvert.SerializeObject(spaceTemplateScript.templateData);
            ToolMgr.Ins.HttpUpdateSpaceDetailData(spaceId, result, HttpUpdateSpaceDetailDataCallBack);
        });
        btnCancel.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }

    /// <summary>
    /// Shows the success tip and closes the panel; after a confirm, nothing else in this class
    /// closes it.
    /// </summary>
    private void HttpUpdateSpaceDetailDataCallBack(string spaceId)
    {
        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Successfully saved the images!");
        Close();
    }
}
