public enum AIRoleSex
{
    None,
    Man,
    Woman,
}

/// <summary>
/// Members take implicit values from 0 in declaration order, and Unity saves enum fields as those
/// ints, so add new members only at the end. Shared names do not share values: ArtType.EPPT is 12,
/// ObjectType.EPPT is 28, FileType.EPPT is 10 and EBookType.EPPT is 1, so map between these enums
/// by name, never by int cast.
/// </summary>
public enum ArtType
{
    None,
    AddPainting,
    AddArtNFTPict,
    AddVideo,
    Painting,
    ArtNFTPict,
    Video,
    AddYoutubeVideo,
    YoutubeVideo,
    Text,
    AddModel,
    ArtEBook,
    EPPT,
    EDescription,
    AddArtEBook,
    PhotoBooth,
    Art,
}

public enum BezierControlPointMode
{
    Free,
    Aligned,
    Mirrored,
}

public enum BtnType
{
    None,
    ScreenInteract,
    CreateNewSpace,
}

/// <summary>
/// No None member, so an unset camp is OurSide.
/// </summary>
public enum CampType
{
    OurSide,
    Enemy,
}

public enum CanvasType
{
    None,
    ForwGeocCanvas,
    UICanvas2D,
    UICanvas3D,
}

public enum ColorMode
{
    SystemSetting,
    DarkModeOff,
    DarkModeOn,
}

public enum CreateFloorModelType
{
    Click,
    Press,
}

public enum CreateSpaceThumbType
{
    None,
    TakePhoto,
    LoadPhoto,
}

public enum CreatedSpaceStateType
{
    AllDeployed,
    MyDeployed,
    MyUndeployed,
    NearbySpaces,
    Other,
}

#if false // built once, in DriveDragonManager_Elvinix.cs
public enum DragonCameraType
{
    Free,
    HalfFree,
}
#endif

public enum DroneInputType
{
    None,
    Upward,
    Downward,
    LeftRotate,
    RightRotate,
}

/// <summary>
/// No None member, so a default EBookType is EBook.
/// </summary>
public enum EBookType
{
    EBook,
    EPPT,
    EDescription,
    ArtEBook,
}

/// <summary>
/// No None member, so an unset value is BtnInputSearchGeocode, which is 0.
/// </summary>
public enum EventTypes
{
    BtnInputSearchGeocode,
    ActiveSelectCarConfirmBtn,
    UpdateLocationInfo,
    UpdatePlayerPos,
    UpdateModelInfo,
    UpdatePlayerKeysNumber,
    UpdatePlayerCoinsNumber,
    UpdateTreasDistHint,
    UpdateCarPosHint,
    UpdateAddImgUIPos,
    SetAddImgBtnActive,
    UpdateObjectInfo,
    UpdateSpaceGoData,
    SetActiveBtnLastAndNext,
    SetEditSpaceBaseMaterial,
    UpdateSpotLightInfo,
    SpaceParentMapbox,
    UpdatePointLightInfo,
    MapboxJumpTrigger,
    MapboxZoom,
    SetSpaceScale,
    WebClickAutoTransferAddress,
}

public enum FileType
{
    None,
    Picture,
    Video,
    Document,
    YoutubeVideo,
    Model3D_Stuff,
    Model3D_Furniture,
    Model3D_Chair,
    AssetBundle,
    EBook,
    EPPT,
    EDescription,
}

public enum FloorType
{
    Model,
    Maps,
}

/// <summary>
/// The value is a position, not a rate: (int)FrameLevel.L60 is 1, not 60.
/// </summary>
public enum FrameLevel
{
    L30,
    L60,
    L90,
}

public enum GameBattleType
{
    None,
    Online,
    Offline,
    fortuneWheel,
    TexasHoldemPoker,
}

public enum LanguageType
{
    English,
    Japanese,
    Chinese,
    Portutuese,
    Spanish,
}

public enum LoginType
{
    PlatformLogin,
    GoogleLogin,
    Visitor,
}

/// <summary>
/// Values are explicit, so reordering changes nothing, but changing a number changes what a stored
/// or cast int maps to. No member is 0, so default(MainTokens) is unnamed and prints as "0".
/// </summary>
public enum MainTokens
{
    ethereum = 1,
    matic = 137,
    bsc = 56,
    avalanche = 43114,
    arbitrum = 42161,
    optimism = 10,
    zkSyncEra = 324,
    LineaTestnet = 59140,
    goerli = 5,
}

public enum MessageBoardLevelType
{
    FirstLevel,
    SecondLevel,
}

public enum ObjectInWorldType
{
    Deployed,
    Undeployed,
}

/// <summary>
/// Add new members only at the end. PhotoBooth is 34, and members named like those in ArtType or
/// FileType have different numbers here.
/// </summary>
public enum ObjectType
{
    None,
    AddPicture,
    Picture,
    AddObjNFTPict,
    ObjNFTPict,
    Stuff,
    Furniture,
    Light,
    Art,
    Painting,
    ArtNFTPict,
    Video,
    BaseMaps,
    PointLight,
    SpotLight,
    AddVideo,
    Chair,
    CustomImg,
    AIManager,
    Document,
    YoutubeVideo,
    Text,
    AddStuff,
    AddFurniture,
    AssetBundle,
    AddAssetBundle,
    ZoomVideoMeeting,
    EBook,
    EPPT,
    EDescription,
    AddEBook,
    Book,
    ThreeDLibrary,
    ArtEBook,
    PhotoBooth,
    ObjectProp,
    ImgAsset,
    VideoAsset,
    VideoMeeting,
    RadioStation,
    DrawBoardsEditor,
    Photo,
}

public enum PictureType
{
    LocalPicture,
    NFTPicture,
}

public enum PlantType
{
    None,
    Grass,
    Tree,
    Fly,
    Animals,
}

public enum PlayMapsMode
{
    Edit,
    Run,
}

public enum PlayMode
{
    ListLoop,
    SingleSongLoop,
    RandomPlay,
}

/// <summary>
/// Dance1 to Dance6 hold the consecutive values 12 to 17.
/// </summary>
public enum PlayerCMD
{
    None,
    RequestCoordinate,
    MasterPrepare,
    OthersPrepare,
    Run,
    Walk,
    Jump,
    Stand,
    SwitchPlayerMode,
    PlayerExit,
    OtherPlayerCreate,
    Chat,
    Dance1,
    Dance2,
    Dance3,
    Dance4,
    Dance5,
    Dance6,
    Up,
    Down,
    BroadCastMsg,
}

public enum QualityLevel
{
    Low,
    Middle,
    High,
}

/// <summary>
/// L_Full_Screen is 0 and the default. The sizes live only in the names, not in the values.
/// </summary>
public enum ResolutionLevel
{
    L_Full_Screen,
    L_1280x720,
    L_1920x1080,
    L_2560x1440,
    L_3840x2160,
}

public enum RotationType
{
    self,
    user,
}

public enum ScreenInteractType
{
    None,
    TakePhotos,
    RecoVideo,
    FilmMode,
}

public enum SoundAssetsType
{
    parry,
    hit,
    swordWave,
    hSwordWave,
}

public enum SplineWalkerMode
{
    Once,
    Loop,
    PingPong,
}

public enum StandDirection
{
    None,
    Left,
    Right,
    Back,
    Forward,
}

public enum TeleportType
{
    Enter,
    Exit,
}

public enum TemplateType
{
    None,
    AddTemplate,
    EditorTemplate,
}

public enum TestType
{
    HardwareMoveSpeed,
    RotateSpeed,
}

public enum ThreeDLibraryType
{
    None,
    Animals_Pet,
    Architecture,
    Art,
    Cars_Vehicles,
    Characters_Creatures,
    CulturalHeritage_History,
    Electronics_Gadgets,
    Fashion_Style,
    Food_Drink,
    Furniture_Home,
    Music,
    Nature_Plants,
    People,
    Places,
    Weapons_Military,
    Decorations,
}

public enum ToolType
{
    None,
    Axe,
    Key,
}

public enum TreasureType
{
    none,
    gold,
    silver,
    diamond,
    ruby,
}

public enum UILayer
{
    Main2D,
    RayMask2D,
    Pops2D,
    Mask2D,
    Prior2D,
    Root3D,
}

/// <summary>
/// Add new members only at the end. None is 0, the value of an unset field.
/// </summary>
public enum UIType
{
    None,
    UILogin,
    UIGame,
    UIAnimTip2D,
    UIStaticTip2D,
    UITestPop,
    UITipOK,
    UIEnterWaterArea,
    UILeaveWaterArea,
    UIMain,
    UISelectCar,
    UITreaHuntHint,
    UIAnswerQuestion,
    UITeleportTreaHunt,
    UISelectTool,
    UILoading,
    UISettings,
    UINotLogin,
    UIStaticTip3D,
    UIPlayerInfo,
    UIOperaGuidance,
    UIJoinTreaHuntGame,
    UIChat,
    UIMap,
    UIGameInstruct,
    UIQuitGame,
    UIRefreshHint,
    UIRaycastMask,
    UIDirectTip,
    UINoUseFlyMode,
    UINewYorkTreaHunt,
    UISelectDifficulty,
    UICreateNewSpace,
    UIObjectModule,
    UIEditorSpace,
    UISetSpaceInfo,
    UILeaveEditedSpace,
    UIUndeployedSpace,
    UISetSpaceGoData,
    UISetExtraFunction,
    UIPlayMusic,
    UIAddMusic,
    UISetPictDescribeAndUrl,
    UIVoiceConference,
    UIPlaySpaceMusic,
    UIMySpaces,
    UIPlayerAction,
    UISearchSpace,
    UIPlayDanceAnim,
    UIDisconnect,
    UITakePhotos,
    UIOperateWaitHint,
    UIElevatorControl,
    UILottery,
    UIAddCustomImg,
    UIRadioStationControl,
    UIUrlRiskWarning,
    UIPlaySpaceRadio,
    UIShowPictDescribeAndUrl,
    UISaveCustomImg,
    UIOpenAI,
    UISearchYoutubeVideoByUrl,
    UIContainer3D,
    UIPlayMedia,
    UIAIAgentInput,
    UISetObjTextContent,
    UIMobileInputController,
    UploadModel3DPanel_Stuff_Furniture,
    UIOperateWaitHintWithProgress,
    ModelViewPanel,
    UISelectVehicle,
    UIShoppingCart,
    UploadABPanel,
    UIMyObjectsInWorld,
    UIJoinOrCreateGame,
    UIPlayGame,
    UIWarjetController,
    UISelectCamp,
    TreatureTipPanel,
    TreasureListPanel,
    UIBattleRanking,
    UIContinueOrQuitOnlineBattle,
    UIShippingRecord,
    UIDonation,
    UITipsAndDonation,
    UISpaceMessageBoard,
    UITicket,
    UISpaceOfProduct,
    UITicketPayInfo,
    AddModelToShoppingCart,
    UIHelicopterController,
    UICarController,
    UIRoulette,
    UIRouletteCarryChips,
    UIContinueOrQuitOfflineBattle,
    UICarryChips,
    UICopySpace,
    UIMissionFailed,
    UploadEBookPanel,
    UIEBookControl,
    UISaveEditMap,
    UploadPhotoBooth,
    UIPhotoBoothDescribe,
    UISpaceResume,
    UISpaceUrl,
    UIPlayChatMediaMessage,
}

public enum UploadFileType
{
    Art,
    ObjectPict,
    CustomImg,
    Default,
}

public enum VehicleType
{
    None,
    Drone,
    Dragon,
    Car,
    Warjet,
    Helicopter,
}

#if false // built once, in WarjetWeapon.cs
public enum WarjetWeaponType
{
    Bullet,
    Missile,
}
#endif

public enum WebkitContentMode
{
    Recommended,
    Mobile,
    Desktop,
}

public enum WorldObjectType
{
    None,
    AllObejcts,
    MyObejcts,
    NearbyObejcts,
}
