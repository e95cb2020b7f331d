/// <summary>The ISP's web check the server asked for on Wi-Fi.</summary>
public class HttpModel
{
    public static readonly HttpModel Singleton = new HttpModel();

    public string Url;
    /// <summary>The ISP ids of mobile, unicom, telecom and tietong Wi-Fi.</summary>
    public int[] WifiIds;
    public string IspName;
}
