/// <summary>
/// Static app-wide settings for the tips, donation and ticket features. Flags start false and texts
/// start empty until other code assigns them. Prices and periods are kept as strings.
/// </summary>
public class LocalDataOther
{
    public static bool isSupportTips = false;

    public static bool isSupportDonation = false;
    public static bool isSupportTicket = false;


    public static string donationName = "";
    public static string raiseFundOfDonation = "";

    /// <summary>
    /// Defaults to the code "1" rather than an empty string.
    /// </summary>
    public static string donationType = "1";//1::monthly 2::yearly
    public static string validTimeOfDonation = "";
    public static string validMonthOfDonation = "";
    public static string descriptionOfDonation = "";
    public static bool isEnableOfDonation = false;

    public static bool isEnable = false;
    public static string spaceHeight = "";


    public static string ticketPrice = "";
    public static string monthlyTicket = "";
    public static string seasonTicket = "";
    public static string anualTicket = "";
    public static string ifetimeTicke = "";
    public static string description = "";
}
