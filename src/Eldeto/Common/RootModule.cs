using System.Collections.Generic;

namespace Eldeto.Common
{
    /// <summary>
    /// The module chain: each module made joins it, and a message goes to each module's
    /// HandleMessages until one returns false.
    /// </summary>
    public class RootModule
    {
        private static readonly List<RootModule> s_modules = new List<RootModule>();

        protected RootModule()
        {
            s_modules.Add(this);
        }

        protected virtual bool HandleMessages(ref byte idMain, ref byte idSub, ref object obj)
        {
            return true;
        }

        public static void Dispatch(MsgItem item)
        {
            foreach (RootModule module in s_modules)
            {
                if (!module.HandleMessages(ref item.idMain, ref item.idSub, ref item.msg))
                {
                    break;
                }
            }
        }

        public void Disconnect()
        {
            SyComPacker.Singleton.Close();
        }
    }
}
