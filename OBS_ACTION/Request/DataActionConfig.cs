/*
 * Result of a gift-to-action lookup: the action and whether one was found.
 */
using OBS_ACTION.CORE.Models;

namespace OBS_ACTION.Request
{
    public class DataActionConfig
    {
        public ActionConfig ActionConfig { get; set; } = new ActionConfig();
        public bool HaveActionGift { get; set; }
    }
}
