/*
 * Static fields hold roulette state shared across screens. UIRouletteCarryChips.GetUserTreasure
 * writes the coin, treasure and dollar counts as strings, and BuyinDollars sets gameUuid and
 * totalDollar. The bet and settlement requests read gameUuid back. RouletteModel is a plain record
 * of a pet number, carried chips and won chips, of the kind kept in rouletteRecord.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

public class CommonRoulette
{
    /// <summary>
    /// 是否支持Roulette
    /// </summary>
    public static bool isSupportRoulette = false;
    /// <summary>
    /// 总携带筹码
    /// </summary>
    public static double rouletteChips = 0;
    /// <summary>
    /// 带出的筹码数目
    /// </summary>
    public static List<RouletteModel> rouletteRecord=new List<RouletteModel> ();


    /// <summary>
    ///  用户宝箱数量
    /// </summary>
    public static double treasureChest = 0;

    public static string Coin = "0";

    public static string MMVR = "0";

    public static string totalDollar = "";

    /// <summary>
    /// Upper bound for the carry-chips input until GetUserTreasure replaces it with the server's
    /// dollar count.
    /// </summary>
    public static string totalDollars ="15";

   public static string silverCoins ="0";
   public static string rubyCoins ="0";
   public static string goldCoins ="0";
   public static string diamondCoins ="0";

   public static string gameUuid = "0";

    public static int petNumber = 0;

    public static double rouletteChip = 0;

    public static double winChips=0;
}

public class RouletteModel
{
   private int petNumber;
   private double rouletteChips;
   private double winChips ;
   public int PetNumber { get => petNumber; set => petNumber = value; }
    public double RouletteChips { get => rouletteChips; set => rouletteChips = value; }
    public double WinChips { get => winChips; set => winChips = value; }
}
