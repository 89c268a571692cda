/*
 * Static client state shared across the game: the network address, treasure box flags and data,
 * keys and coins, uploaded pictures, music, spaces, the lottery winner, and the two values used to
 * build the server auth header. It also keeps a capped count of treasure box openings, a lookup
 * from that count to the maximum coins, and a helper that strips digits from a string.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public class NetData
{
    public static string currNetAddress;

    public static GameObject serverTreasureBoxObj;

    public static bool isAlreadyBoughtLandUser = false;

    public static string notBoughtLandHint;//玩家未购买土地归属湖site的提示

    //是否限制打开宝箱
    public static bool isLimitOpenTreasureBox = false;
    public static bool isNullTreasData = false;

    /// <summary>
    /// Read together with rsaKey by MyNetworkServer to build the auth request header.
    /// </summary>
    public static string rsaKeyValue = "YOUR_AUTH_VALUE";
    public static string rsaKey = "<RSAKeyValue><Modulus>uz+f4zGScBkS8mcPjPlLrQSUeG2YuQfUQg4b/rrhA5Dx3YamztsZw0I8iF0U3otvd5Gu3SBODoYRmtMWbCkhcGApyY5dc7L0MTSN6bqzbX117HEvQWfBKn4GAG577wgPUhSAiZ2hZSdx+Kkn3VojhMXboV7QctqlP+zx1CKl+Sc6x7+bL5iwosUO/voA/KlxHghLTDRUZrzTjINiUHzWSMuoIV6i6Ns8diwJBA8t3Mv0zc6/XmRAMNiuXJQbtCpbyNKZr0NrjOgYSHyrgSSe22q4aRiT6dzzXzBzzMWS0MRsAkZ3fbRVCVifjZVwVZ4kpXwiDNJrM4JCPulNAn1lPw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

    //表示宝箱返回的数据
    public static TipTreasureBoxData tipTreasureBoxData = new TipTreasureBoxData();
    public static Treasure treasure = new Treasure();

    public static List<QuestionAnswer> serverAnswerQuestList = new List<QuestionAnswer>();

    public static KeysData keysData = new KeysData();

    public static bool isStartCreateCoins = false;
    public static PlayerCoinsData playerCoinsData = new PlayerCoinsData();

    public static TreasureType treasureType = TreasureType.none;

    public static int gameDifficValue = 1;
    public static long coinType = 1;

    public static string playerNamePre = "playrName";
    public static string passwordPre = "password";

    public static List<Texture2D> uploadedPictsList = new List<Texture2D>();

    //该局游戏开启宝箱的次数
    static int openTreasBoxTimes = 0;
    /// <summary>
    /// The setter clamps values above 9 down to 9. It has no lower bound, so negative values are
    /// stored as given.
    /// </summary>
    public static int currOpenTreasBoxTimes { get => openTreasBoxTimes; set { if (value > 9) value = 9; openTreasBoxTimes = value; } }
    public static int currOpenedTreasNum = 0;

    /// <summary>
    /// Returns 5 × (count + 1) for counts 0 to 9; for example, 3 gives 20 and 9 gives 50. Any count
    /// outside 0 to 9, such as a negative one, falls through to 0.
    /// </summary>
    public static int GetCurrTimesMaxCoinsNum()
    {
        int result = 0;

        switch (openTreasBoxTimes)
        {
            case 0:
                result = 5;
                break;
            case 1:
                result = 10;
                break;
            case 2:
                result = 15;
                break;
            case 3:
                result = 20;
                break;
            case 4:
                result = 25;
                break;
            case 5:
                result = 30;
                break;
            case 6:
                result = 35;
                break;
            case 7:
                result = 40;
                break;
            case 8:
                result = 45;
                break;
            case 9:
                result = 50;
                break;
        }
        return result;
    }

    public static SpaceFiles spaceFiles = new SpaceFiles();
    public static NewServerSpacesData newServerSpacesData = new NewServerSpacesData();


    public static AudioClip currDownloadAudioClip;
    public static List<MusicModel> serverMusicModelsList = new List<MusicModel>();

    public static CalriNiaNFTCollection calriNiaNFTCollection = new CalriNiaNFTCollection();

    public static ServerCurrPlayingMusicInfo serverCurrPlayingMusicInfo = new ServerCurrPlayingMusicInfo();

    public static string networkAddress;

    /// <summary>
    /// Removes every character that \d matches; for example, "player12a" becomes "playera". A null
    /// key makes Regex.Replace throw.
    /// </summary>
    public static string RemoveNumber(string key)
    {
        string pattern = "\\d";
        return Regex.Replace(key, $@"{pattern}", "");
    }

    /// <summary>
    /// Set on each client by MyNetworkServer.RpcSetLotteryData before the lottery UI opens.
    /// </summary>
    public static string winningLotteryPlayerName;
}
