#pragma warning disable CS8981 // the lower-case name is the one the callers use
/// <summary>Connection settings of this build.</summary>
public static class conn
{
    /// <summary>The promotion channel id sent with a quick register.</summary>
    public static string TGID = string.Empty;
}
