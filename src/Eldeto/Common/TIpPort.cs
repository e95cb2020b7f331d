using System;

namespace Eldeto.Common
{
    public class TIpPort
    {
        public string Ip;
        public int Port;

        /// <summary>The first address of an "ip:port" list separated by ',', ';', '|' or spaces.</summary>
        public static TIpPort Create(string list)
        {
            string first = list.Split(new[] { ',', ';', '|', ' ' }, StringSplitOptions.RemoveEmptyEntries)[0];
            int colon = first.LastIndexOf(':');
            return new TIpPort { Ip = first.Substring(0, colon), Port = int.Parse(first.Substring(colon + 1)) };
        }
    }
}
