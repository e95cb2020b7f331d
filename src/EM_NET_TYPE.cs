/// <summary>The network kind the platform reports; up to WIFI the ISP is queried before login.</summary>
public enum EM_NET_TYPE
{
    NONE = 0,
    WIFI = 1,
    MOBILE = 2,
}
