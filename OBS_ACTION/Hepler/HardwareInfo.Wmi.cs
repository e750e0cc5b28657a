using System;
using System.Management;

namespace OBS_ACTION.Hepler
{
    /// <summary>
    /// Reads the machine's ids through WMI; null where they can't be read.
    /// </summary>
    public partial class HardwareInfo
    {
        public string GetCpuId()
        {
            return ReadWmi("Win32_Processor", "ProcessorId");
        }

        public string GetMainBoardId()
        {
            return ReadWmi("Win32_BaseBoard", "SerialNumber");
        }

        /// <summary>
        /// Returns the first non-blank value over all instances; with several CPUs that is the
        /// first one read. Any WMI error gives null.
        /// </summary>
        private static string ReadWmi(string className, string property)
        {
            try
            {
                using var searcher = new ManagementObjectSearcher($"SELECT {property} FROM {className}");
                foreach (var item in searcher.Get())
                {
                    var value = item[property]?.ToString();
                    if (!string.IsNullOrWhiteSpace(value))
                        return value;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
