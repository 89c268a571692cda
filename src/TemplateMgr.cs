/*
 * Plain data classes that describe a space template and the objects placed in it: art, pictures,
 * 3D objects, lights, AI roles, text, floors, e-books and feature flags. Most placed items store
 * their position and rotation as three separate floats in Pos and Rota, plus a uniform scale.
 * Every list and array field in TemplateData starts empty rather than null, so a newly constructed
 * template can be iterated at once.
 */
using System.Collections.Generic;

/// <summary>
/// Holds the whole template: owner, identity, feature switches, item collections and space-wide
/// appearance settings.
/// </summary>
public class TemplateData
{
    public string ownerName;
    public string templateID;
    public string templateName;
    public List<MusicModel> musicModels = new List<MusicModel>();
    public bool isSupportPlayMusic;
    public bool isSupportRadioStation;
    public bool isSupportVoiceConference;
    public bool isSupportTips;
    public bool isSupportDonation;
    public bool isSupportTicket;
    public int gameType;
    public List<ArtData> art = new List<ArtData>();
    public List<PictureData> picture = new List<PictureData>();
    public List<SpaceObjData> spaceObj = new List<SpaceObjData>();
    public List<List<SpaceObjData>> spaceObjDataList_AB = new List<List<SpaceObjData>>();
    public List<ThreeDLibraryData> threeDLibrary = new List<ThreeDLibraryData>();
    public List<ResumeData> resume = new List<ResumeData>();
    public string radioUrl;
    public string spaceName;
    public string description;
    /// <summary>
    /// Space colour kept as an HTML-style colour string, the same form used by
    /// SpaceLightData.lightColorHtml.
    /// </summary>
    public string spaceColorHtml;
    public string spaceBaseMaterialName;
    public List<SpaceLightData> SpaceLight = new List<SpaceLightData>();
    public List<AIRoleObjData> SpaceAIRole = new List<AIRoleObjData>();
    public List<CustomImgData> customImg = new List<CustomImgData>();
    public List<TextData> Text = new List<TextData>();
    public List<FloorData> floor = new List<FloorData>();
    public float RemoveTileCalcPara = 1f;
    public string SurfaceImageID = string.Empty;    // 用于场景地板自定义贴图

    // 房屋活动藏品配置
    public SpaceSpawnTreasureConfiguration normalSpaceConfig = new SpaceSpawnTreasureConfiguration();
    public SpaceSpawnTreasureConfiguration partySpaceConfig = new SpaceSpawnTreasureConfiguration();
    public List<EBookObjData> eBookData = new List<EBookObjData>();
    // 空间的基础道具、图片、视频、会议室、电台、画板（EditorSpaceMgr.IECreateSpaceAllObjs 逐个创建）
    public BasePropCart[] basePropCarts = new BasePropCart[0];
    public ImgData[] imgDatas = new ImgData[0];
    public VideoData[] videoDatas = new VideoData[0];
    public VideoConferenceData[] videoConferenceDatas = new VideoConferenceData[0];
    public RadioStationData[] radioStationDatas = new RadioStationData[0];
    public DrawBoardData[] drawBoardDatas = new DrawBoardData[0];
}

/// <summary>
/// Carries two field sets: the first describes art placed in a space with Pos and Rota, and the set
/// after the comment describes art in the large world.
/// </summary>
public class ArtData
{
    public string artID;
    public string artName;
    public ArtType artType;
    public string imgURL;
    public string openSeaURL;
    /// <summary>
    /// Uniform scale, separate from the per-axis scaleData used by the large-world fields.
    /// </summary>
    public float scale;
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
    public string describe;
    public string url;
    public string seo;
    public string productPrice;

    // 大世界里的艺术品（MirrorPlayer.BindSingleArt）：服务器的 id、标题、经纬度和最低高度、缩放、
    // 画框样式（1~7）、3D 背景类型（0：AR 3D，1：空间 3D，2：普通）、展示方式（0 普通、1 AR、3 空间实体画）
    public int id;
    public string title;
    public double lat;
    public double lng;
    public double minHeight;
    public ScaleData scaleData = new ScaleData();
    public int artFrameType;
    public int model3dHasBgType;
    public int showType;
}

/// <summary>
/// Each axis defaults to 1, so a new instance is an identity scale.
/// </summary>
public class ScaleData
{
    public float scaleX = 1f;
    public float scaleY = 1f;
    public float scaleZ = 1f;
}

public class PictureData
{
    public string pictureID;
    public string pictureName;
    public ObjectType objectType;
    public string imgURL;
    public string openSeaURL;
    public float scale;
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
    public string describe;
    public string url;
    public string seo;
    public string productPrice;
}

public class SpaceObjData
{
    public string fileID;
    public string fileName;
    /// <summary>
    /// Stored as ulong here and in EBookObjData, but as a string in ThreeDLibraryData and
    /// ResumeData.
    /// </summary>
    public ulong fileSize;
    public string objectType;
    public string describe;
    public string url;
    public string seo;
    public string spaceObjID;
    public string spaceObjName;
    public float scale;
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}

public class ThreeDLibraryData
{
    public string fileID;
    public string fileName;
    /// <summary>
    /// A string, unlike SpaceObjData's ulong, so values move between the two only with a
    /// conversion.
    /// </summary>
    public string fileSize;
    public string objectType;
    public string describe;
    public string url;
    public string seo;
    public string spaceObjID;
    public string spaceObjName;
    public float scale;
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}

public class ResumeData
{
    public string fileID;
    public string fileName;
    public string fileOriginalPath;
    public string fileSize;
    public string spaceObjID;
    public string spaceObjName;
}

public class SpaceLightData
{
    public string spaceLightID;
    public string spaceLightName;
    public float lightRange;
    public float spotAngle;
    public string lightColorHtml;
    public float intensity;
    public float scale;
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}

public class AIRoleObjData
{
    public string spaceObjID;
    public string spaceObjName;
    public float scale;
    public string aiAgentName;
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}

public class CustomImgData
{
    public string customImgID;
    public string customImgName;
    /// <summary>
    /// Raw image bytes, kept alongside imgURL. Unlike the collections in TemplateData, this starts
    /// as null.
    /// </summary>
    public byte[] customImgBytes;
    public ObjectType objectType;
    public string imgURL;
    public string openSeaURL;
    public float scale;
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
    public string describe;
    public string url;
    public string seo;
    public string productPrice;
}

public class TextData
{
    public string textName;
    public string textContent;
    public ArtType artType;
    public float scale;
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}

public class FloorData
{
    public string floorName;
    public string mapsName;
    public float scale;
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}

/// <summary>
/// Position as three separate floats rather than a Vector3.
/// </summary>
public class Pos
{
    public float posX;
    public float posY;
    public float posZ;
}

/// <summary>
/// Rotation as three separate float components.
/// </summary>
public class Rota
{
    public float rotaX;
    public float rotaY;
    public float rotaZ;
}

public class EBookObjData
{
    public string fileID;
    public string fileName;
    public ulong fileSize;
    public string objectType;
    public string describe;
    public string url;
    public string seo;
    public string allUrl;//EBook地址
    public string spaceObjID;
    public string spaceObjName;
    public float scale;
    /// <summary>
    /// The field has the same name as its enum type, which C# allows.
    /// </summary>
    public EBookType EBookType;
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}

public class PhotoBoothObjData
{
    public string userID;
    public string fileID;
    public string fileName;
    public ulong fileSize;
    public string objectType;
    public string describe;
    public string url;
    public string seo;
    
    public string photoBoothDescribe;
    public float scale;
    /// <summary>
    /// Integer indexes that default to 0 when not set.
    /// </summary>
    public int artCtrlIndex;
    public int textCtrlIndex;
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}
