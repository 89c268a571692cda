/*
 * Declares plain data holders that have public fields and no logic. Most are marked [Serializable]
 * so Unity can show and save them in inspector lists. In those lists each row pairs a key (an
 * enum, a bool or a string) with an asset such as a Sprite, AudioClip, GameObject or
 * AnimationClip. GameInfoConfig and GameMusicConfig scan such lists and take the first row whose
 * key matches. PlayerCardInfo, WinChip, GameStateMessage and LastBot lack the attribute, so Unity
 * does not serialize them when they appear as fields of other objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    [Serializable]
    public class LaunchCode
    {
        public string code;
        public long room_id;
        public string rid;
        public string mobile;
        public string password;
        public string user_id;
        public string nick;
        public string avatar;
    }

    [Serializable]
    public class LoginTokenData
    {
        public int code;
        public string token;
        public int id;
    }

    [Serializable]
    public class GridInfoData
    {
        public int mRow;
        public int mCol;
    }

    [Serializable]
    public class GridColor
    {
        public GridType mGridType;
        public Color mColor;
    }

    [Serializable]
    public class PanelName_Obj
    {
        public string panel_name;
        public PanelName Name;
        public PanelObj_Type Obj_Type;
    }

    [Serializable]
    public class PanelObj_Type
    {
        public GameObject PanelObj;
        public PanelType Type;
        public bool mManualManipulation;
    }

    [Serializable]
    public class PlayerMode
    {
        public string mModeName;
        public GameObject mModeObject;
    }

    [Serializable]
    public class ChipObject
    {
        public ChipType mChipType;
        public GameObject mChipObject;
    }

    [Serializable]
    public class CardPrefabInfo
    {
        public int mCardNumber;
        public CardSuit mSuit;
        public Sprite mCardSprite;
        public GameObject mCardPerfab;
    }

    /// <summary>
    /// Without [Serializable], a field of this type on a MonoBehaviour or ScriptableObject is
    /// neither shown nor saved by Unity.
    /// </summary>
    public class PlayerCardInfo
    {
        public string mUserId;
        public Card mCard;
        public bool mShow;
    }

    [Serializable]
    public class GameBotAction
    {
        public string mBotName;
        public AtPresentBotAction mAtPresentBotAction;
    }

    [Serializable]
    public class AnimationClipInfo
    {
        public AnimationClip mAnimationClip;
        public string mFuntionName;
    }

    [Serializable]
    public class PlayerAnimation
    {
        public string mAnimationName;
        public PlayerAction mPlayerAction;
        public List<AnimationClipInfo> mAnimationClipInfoList;
    }

    [Serializable]
    public class CroupierAnimation
    {
        public string mAnimationName;
        public CroupierAction mCroupierAction;
        public List<AnimationClipInfo> mAnimationClipInfoList;
    }

    public class WinChip
    {
        public int mRemainChipNumber;
        public List<GameObject> mWinChip;
    }

    [Serializable]
    public class NumberClass
    {
        public int mNumber;
        public Sprite mNumberSprite;
    }

    [Serializable]
    public class PlayerInputInfo
    {
        public IntroduceTypeChips mIntroduceTypeChips;
        public int mInputRatio;
    }

    [Serializable]
    public class NumberChipsStacked
    {
        public int mMaxBigBlindMultiplier;
        public int mMinBigBlindMultiplier;
        public int mChipsStacked;
    }

    [Serializable]
    public class CardBotAction
    {
        public int mBotAction;
        public Sprite mBotActionImage;
        public Sprite mBotActionTextImage;
    }

    [Serializable]
    public class AnimatorNameClass
    {
        public PlayerAction mPlayerAction;
        public string mAnimationName;
        public AnimationClip mAnimationClip;
    }

    public class GameStateMessage
    {
        public int StateVersion;
        public GameAction Action;
    }

    [Serializable]
    public class CroupierAnimatorNameClass
    {
        public string mAnimationName;
        public CroupierAction mCroupierAction;
        public AnimationClip mAnimationClip;
    }

    [Serializable]
    public class HaveShowdownContext
    {
        public int mPlayerCount;
        public bool mScrollRectEnabled;
        public float mHaveShowdownContextHeight;
    }

    [Serializable]
    public class OperatingRecordContent
    {
        public int mPlayerCount;
        public bool mScrollRectEnabled;
        public float mOperatingRecordContentHeight;
    }

    [Serializable]
    public class SettlementContext
    {
        public int mPlayerCount;
        public bool mScrollRectEnabled;
        public float mSettlementContextHeight;
    }

    public class LastBot
    {
        public string mPlayerID;
        public byte mBotAction;
        public int mCurrentMaxBetAmount;
    }

    /// <summary>
    /// Row for GameInfoConfig.GetBool and GetBoolString, which scan mDataBoolList in order in both
    /// directions. The first row for a given string, or for a given bool, wins.
    /// </summary>
    [Serializable]
    public class DataBool
    {
        public string mString;
        public bool mBool;
    }

    [Serializable]
    public class SitOutClass
    {
        public PlayerSitOut mPlayerSitOut;
        public Sprite mSitOutSprite;
    }

    /// <summary>
    /// Row in GameMusicConfig's background list, looked up by mPanelName alone. If two rows share a
    /// panel, the earlier one shadows the later.
    /// </summary>
    [Serializable]
    public class BGMuice
    {
        public PanelName mPanelName;
        public AudioClip mAudioClip;
    }

    /// <summary>
    /// Looked up by the pair mPlayerAction and mOutfitGender, so a row matches only when both equal
    /// the request.
    /// </summary>
    [Serializable]
    public class PlayerBotMusic
    {
        public PlayerAction mPlayerAction;
        public OutfitGender mOutfitGender;
        public AudioClip mAudioClip;
    }

    /// <summary>
    /// Row read by GameInfoConfig.GetScreenSprite, which returns the sprite of the first row
    /// holding the requested bool.
    /// </summary>
    [Serializable]
    public class ScreenInfo
    {
        public bool mBool;
        public Sprite mScreenSprite;
    }

    /// <summary>
    /// Uses the same pair lookup as PlayerBotMusic but is keyed by mRaiseSoundEffectAction;
    /// GameMusicConfig.GetRaiseSoundEffectList reads it.
    /// </summary>
    [Serializable]
    public class RaiseSoundEffect
    {
        public RaiseSoundEffectAction mRaiseSoundEffectAction;
        public OutfitGender mOutfitGender;
        public AudioClip mAudioClip;
    }

    [Serializable]
    public class ReadyPlayerMeModel
    {
        public string id;
        public string bodyType;
        public string outfitGender;
        public int outfitVersion;
        public string skinTone;
        public string createdAt;
        public string updatedAt;
    }

    [Serializable]
    public class TipsText
    {
        public TipsType mTipsType;
        public string mTips;
    }

    [Serializable]
    public class ParticipateAction
    {
        public bool mBool;
        public Sprite mSprite;
        public Color mColor;
    }

    /// <summary>
    /// Row read by GameInfoConfig.GetGameCrashedBool. A GameCrashed value that has no row counts as
    /// true there.
    /// </summary>
    [Serializable]
    public class GameCrashedClass
    {
        public GameCrashed mGameCrashed;
        public bool mbool;
    }

    [Serializable]
    public class GameStageInfo
    {
        public AtPresentBotAction mAtPresentBotAction;
        public bool mCollectChips;
        public bool mRequestPublicCard;
        public HaveShowdownAction mHaveShowdownAction;
        public bool mGameOver;
    }
}
