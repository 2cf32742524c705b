/*
 * Reads the MAC address of a network adapter through the WMI class
 * Win32_NetworkAdapterConfiguration, returning the address of the first enabled adapter found in
 * enumeration order, in upper case.
 */
using System.Management;

namespace Velsatec.Application.Service.Common.Update_
{
    /// <summary>
    /// Mac类
    /// </summary>
    public static class Mac
    {
        /// <summary>
        /// 获取Mac
        /// </summary>
        /// <returns>获取到的Mac值：获取失败返回null</returns>
        public static string GetMac()
        {
            using (var mc = new ManagementClass("Win32_NetworkAdapterConfiguration"))
            using (var moc = mc.GetInstances())
            {
                foreach (var o in moc)
                {
                    using (var mo = (ManagementObject)o)
                    {
                        // Only adapters with IP enabled count; the first match ends the search.
                        if ((bool)mo["IPEnabled"])
                        {
                            return mo["MacAddress"].ToString().ToUpper();
                        }
                    }
                }
            }
            // When no adapter has IP enabled, the caller gets null.
            return null;
        }
    }
}
