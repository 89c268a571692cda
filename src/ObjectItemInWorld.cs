/*
 * A row in the world-object management list. Init fills the thumbnail, the name and the
 * identifying fields, and it wires the three buttons to callbacks supplied by the caller. Each
 * callback receives this row. The bottom button bar is shown only for the MyObejcts list type.
 * DestroySelf removes the row from its content's dictionary, which is keyed by globalID, and then
 * destroys the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Mirror;
using CesiumForUnity;

/// <summary>
/// 世界中物体管理界面中的物体Item
/// </summary>
public class ObjectItemInWorld : MonoBehaviour
{
    [SerializeField] private Image thumbnailsCom;
    [SerializeField] private Text objectNameCom;
    [SerializeField] private Button ObserveBtn;
    [SerializeField] private Button SaveBtn;
    [SerializeField] private Button DeleteBtn;
    private Action<ObjectItemInWorld> ObserveEvent;
    private Action<ObjectItemInWorld> SaveEvent;
    private Action<ObjectItemInWorld> DeleteEvent;

    public string globalID; //物体的ID
    public string coordinate;
    public ObjectType objectType;
    public GameObject bottomBtnsBGObj;
    public WorldObjectType worldObjectType = WorldObjectType.AllObejcts;
    public WorldObjectContent worldObjectContent;

    /// <summary>
    /// 初始化物体信息
    /// </summary>
    public void Init(string globalID, string coordinate, ObjectType objectType, Texture2D texture, string objectName, WorldObjectType worldObjectType, 
        WorldObjectContent worldObjectContent, 
        Action<ObjectItemInWorld> ObserveEvent_P, Action<ObjectItemInWorld> SaveEvent_P, Action<ObjectItemInWorld> DeleteEvent_P)
    {
        this.globalID = globalID;
        this.coordinate = coordinate;
        this.objectType = objectType;
        // The sprite covers the whole texture, with its pivot at the bottom-left corner
        // (Vector2.zero). The texture must not be null, because its width and height are read
        // here.
        thumbnailsCom.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        objectNameCom.text = objectName;
        this.worldObjectType = worldObjectType;
        this.worldObjectContent = worldObjectContent;
        ObserveEvent = ObserveEvent_P;
        SaveEvent = SaveEvent_P;
        DeleteEvent = DeleteEvent_P;

        // Each button passes this row back, so one handler can serve every row and read globalID,
        // coordinate or objectType from the argument.
        ObserveBtn.onClick.AddListener(() => {
            ObserveEvent?.Invoke(this);
        });

        SaveBtn.onClick.AddListener(() => {
            SaveEvent?.Invoke(this);
        });

        DeleteBtn.onClick.AddListener(() => {
            DeleteEvent?.Invoke(this);
        });

        // The bar is visible only for MyObejcts. Any other WorldObjectType, including the default
        // AllObejcts, hides it.
        if (this.worldObjectType == WorldObjectType.MyObejcts)
        {
            bottomBtnsBGObj.gameObject.SetActive(true);
        }
        else
        {
            bottomBtnsBGObj.gameObject.SetActive(false);
        }
    }

    public void DestroySelf()
    {
        // The row is removed from the content dictionary before it is destroyed so the dictionary
        // never holds a destroyed row. Rows of UIMyObjectsInWorld belong to no content (null).
        if (worldObjectContent != null && worldObjectContent.objectItemInWorldsDict.ContainsKey(globalID))
        {
            worldObjectContent.objectItemInWorldsDict.Remove(globalID); // 在物体管理界面中显示的需要从字典中清除
        }
        Destroy(this.gameObject);
    }
}
