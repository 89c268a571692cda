using System.Collections.Generic;
/// <summary>
/// Response holding one material record.
/// </summary>
public class GlobalObjectsInWorldNetData
{
    public string status;//状态码
    public string message; //接口信息
    public GameEditorMaterialInfo data; //数据
    public string timestamp;

}

/// <summary>
/// Paged response, where data holds both the material list and its page info.
/// </summary>
public class GetAllObjectsInWorldNetData
{
    public string status;//状态码
    public string message; //接口信息
    public GetAllObjectsInWorldNetInfo data; //数据
    public string timestamp;


}


public class GetAllObjectsInWorldNetInfo
{

    /// <summary>
    /// This list and materialInfoVO are separate lists; the second carries uuid as well.
    /// </summary>
    public List<GameEditorMaterialInfo> gameEditorMaterialInfo;

    /// <summary>
    /// GameEditorMaterialInfoVO is the same as GameEditorMaterialInfo with an added uuid field.
    /// </summary>
    public List<GameEditorMaterialInfoVO> materialInfoVO;

    public int currentPage;

    public int total;

    public int pageSize;
}


/// <summary>
/// Here the page fields sit at the top level beside data, not inside it.
/// </summary>
public class GetMyObjectsInWorldNetData
{
    public string status;//状态码
    public string message; //接口信息
    public List<GameEditorMaterialInfo> data; //数据
    public int currentPage;
    public int total;
    public int pageSize;
    public string timestamp;


}

public class AddGlobalObjectInWorldNetData
{
    public string status;//状态码
    public string message; //接口信息
    public GameEditorMaterialInfo data; //数据
    public string timestamp;

}


/// <summary>
/// Field names must match the JSON keys the server sends.
/// </summary>
public class GameEditorMaterialInfoVO
{
    /// <summary>
    /// 场景
    /// </summary>
    public string id;
    /// <summary>
    /// 用户ID
    /// </summary>
    public string userId;
    /// <summary>
    /// 物件库素材ID
    /// </summary>
    public string materialId;
    /// <summary>
    /// 物件库素材json分析区域数据
    /// </summary>
    public string json;
    /// <summary>
    /// 物件坐标数据
    /// </summary>
    public string coordinate;
    /// <summary>
    /// 物件的状态;默认为1正常 2 删除
    /// </summary>
    public string status;
    /// <summary>
    /// 创建时间
    /// </summary>
    public string createTime;
    /// <summary>
    /// This is the only field not present in GameEditorMaterialInfo.
    /// </summary>
    public string uuid;
    /// <summary>
    /// 低清理
    /// </summary>
    public string lowClearJson;
    /// <summary>
    /// 是否共享到他人主页
    /// </summary>
    public int homeFlag;
    /// <summary>
    /// 是否分享到他人主页的玩家数
    /// </summary>
    public int homeNum;
    /// <summary>
    /// 几个点赞
    /// </summary>
    public int likes;
    /// <summary>
    /// 几个看到
    /// </summary>
    public int views;
}

/// <summary>
/// Keep these fields in step with GameEditorMaterialInfoVO.
/// </summary>
public class GameEditorMaterialInfo
{
    /// <summary>
    /// 场景
    /// </summary>
    public string id;
    /// <summary>
    /// 用户ID
    /// </summary>
    public string userId;
    /// <summary>
    /// 物件库素材ID
    /// </summary>
    public string materialId;
    /// <summary>
    /// 物件库素材json分析区域数据
    /// </summary>
    public string json;
    /// <summary>
    /// 物件坐标数据
    /// </summary>
    public string coordinate;
    /// <summary>
    /// 物件的状态;默认为1正常 2 删除
    /// </summary>
    public string status;
    /// <summary>
    /// 创建时间
    /// </summary>
    public string createTime;
    /// <summary>
    /// 低清理
    /// </summary>
    public string lowClearJson;
    /// <summary>
    /// 是否共享到他人主页
    /// </summary>
    public int homeFlag;
    /// <summary>
    /// 是否分享到他人主页的玩家数
    /// </summary>
    public int homeNum;
    /// <summary>
    /// 几个点赞
    /// </summary>
    public int likes;
    /// <summary>
    /// 几个看到
    /// </summary>
    public int views;
    /// <summary>
    /// json 里的第一个物体（json 是 SingleObjectTemplateDataInWorldMap），第一次读取时解析
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public SingleObjectInWorld objectInWorld
    {
        get
        {
            if (_objectInWorld == null && !string.IsNullOrEmpty(json))
            {
                SingleObjectTemplateDataInWorldMap data = Newtonsoft.Json.JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(json);
                if (data != null && data.singleObjectsData != null && data.singleObjectsData.Count > 0)
                {
                    _objectInWorld = data.singleObjectsData[0];
                }
            }
            return _objectInWorld;
        }
    }
    private SingleObjectInWorld _objectInWorld;
}
