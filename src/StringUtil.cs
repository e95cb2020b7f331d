public static class StringUtil
{
    /// <summary>The length where a wide (non-ASCII) character counts 2.</summary>
    public static int getStrBytesCount(string text)
    {
        int count = 0;
        foreach (char c in text)
        {
            count += c > 0x7F ? 2 : 1;
        }
        return count;
    }
}
