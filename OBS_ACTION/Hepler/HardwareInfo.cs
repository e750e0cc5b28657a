/*
 * Builds a machine key by joining the CPU id and the main-board id; when one is null the other
 * alone is returned, and both null gives null.
 */
namespace OBS_ACTION.Hepler
{
    public partial class HardwareInfo
    {
        public string GetVeryfyKey()
        {
            var cpuId = GetCpuId();
            var moboardId = GetMainBoardId();
            if (cpuId == null)
            {
                return moboardId;
            }
            else if (moboardId == null)
            {
                return cpuId;
            }
            else
            {
                return cpuId + moboardId;
            }
        }
    }
}
