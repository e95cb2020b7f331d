using System;
using System.Text;

namespace Eldeto.Common
{
    public static class Utils
    {
        /// <summary>UTF-8 text up to the first 0 byte.</summary>
        public static string Utf8BytesToUtf8String(byte[] bytes)
        {
            int end = Array.IndexOf(bytes, (byte)0);
            return Encoding.UTF8.GetString(bytes, 0, end < 0 ? bytes.Length : end);
        }

        /// <summary>Dotted quad of an address held with its first byte lowest.</summary>
        public static string IpString(UInt32 ip)
        {
            return string.Format("{0}.{1}.{2}.{3}", ip & 0xFF, (ip >> 8) & 0xFF, (ip >> 16) & 0xFF, ip >> 24);
        }
    }
}
