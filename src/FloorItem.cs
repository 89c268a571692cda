/*
 * Represents one floor option in a toggle list. Turning a Model option on destroys the current
 * floor preview, records the model name in LocalData.putFloorOnGridData and loads the asset of
 * that name. The loaded asset becomes a translucent preview under the selected space's grid floor
 * root, kept in LocalData.currSelecFloorTemplObj. Turning a Maps option on only records its name.
 * Turning either option off clears its recorded name, and for Model also the preview.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 地面
/// </summary>
public class FloorItem : MonoBehaviour
{
    public FloorType floorType;
    public Toggle toggleFloor;
    public Image imgIcon;
    public Text textName;
    /// <summary>
    /// This field hides the inherited Object.name; a non-empty value replaces the label text in
    /// Awake.
    /// </summary>
    public string name;

    void Awake()
    {
        if (!string.IsNullOrEmpty(name))
        {
            textName.text = name;
        }

        //处理事件
        toggleFloor.onValueChanged.AddListener((isOn) =>
        {
            if (toggleFloor.isOn)
            {
                switch (floorType)
                {
                    case FloorType.Model:
                        // Tells the space settings window which toggle is active, but only when
                        // that window exists.
                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>() != null)
                        {
                            SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().setGridFloor.currAvtiveToggle = toggleFloor;
                        }

                        // The previous preview is destroyed before the new load, so switching
                        // models replaces it.
                        if (LocalData.currSelecFloorTemplObj!=null)
                        {
                            Destroy(LocalData.currSelecFloorTemplObj);
                        }
                        LocalData.currSelecFloorTemplObj = null;

                        LocalData.putFloorOnGridData.floorModelName = textName.text;
                        // The label text also serves as the name of the asset to load.
                        AssetMgr.Ins.LoadAsset<GameObject>(textName.text, LoadFloorTemplateCallBack);
                        break;
                    case FloorType.Maps:
                        LocalData.putFloorOnGridData.foorMapsName = textName.text;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (floorType)
                {
                    case FloorType.Model:
                        if (LocalData.currSelecFloorTemplObj != null)
                        {
                            Destroy(LocalData.currSelecFloorTemplObj);
                        }
                        LocalData.currSelecFloorTemplObj = null;
                        LocalData.putFloorOnGridData.floorModelName = "";
                        break;
                    case FloorType.Maps:
                        LocalData.putFloorOnGridData.foorMapsName = "";
                        break;
                    default:
                        break;
                }
            }
        });

    }

    void OnDisable()
    {

    }

    private void LoadFloorTemplateCallBack(Object assetObj)
    {
        // Returns without a preview when no space is selected, the space has no grid floor root or
        // the asset is null. In those cases currSelecFloorTemplObj stays null.
        if (LocalData.currSelectedObj == null)
        {
            return;
        }

        GameObject spaceObject = LocalData.currSelectedObj;
        GridFloorRoot gridFloorRoot = spaceObject.GetComponent<SpaceTemplate>().gridFloorRoot;
        if (gridFloorRoot == null)
        {
            return;
        }
        if (assetObj == null)
        {
            return;
        }
        GameObject floorTemplate = Instantiate(assetObj as GameObject);
        floorTemplate.name = assetObj.name;
        floorTemplate.transform.SetParent(gridFloorRoot.transform, false);
        floorTemplate.transform.position = Vector3.zero;
        floorTemplate.transform.localEulerAngles = Vector3.zero;
        // Divides by the space's x scale only; for example, a space scaled 2 gives the template a
        // scale of 0.5.
        floorTemplate.transform.localScale = Vector3.one * (1f / spaceObject.transform.localScale.x);
        GameObject floorObj = floorTemplate.transform.GetChild(0).gameObject;
        // Tints the first child's material with a translucent colour.
        Color color = new Color(0.7686275f, 0.9019608f, 1, 0.5882353f);
        floorObj.GetComponent<MeshRenderer>().material.SetColor("_Color", color);
        LocalData.currSelecFloorTemplObj = floorTemplate;
    }

    public void SetFloorItemInfo(Sprite sprite, string name, FloorType floorType, ToggleGroup toggleGroup, int index)
    {
        imgIcon.sprite = sprite;
        textName.text = name;
        this.floorType = floorType;
        toggleFloor.group = toggleGroup;
        // Only the first item is switched on. Setting isOn raises onValueChanged when the value
        // changes, so that item's selection logic runs as well.
        if (index == 0)
        {
            toggleFloor.isOn = true;
        }
    }
}
