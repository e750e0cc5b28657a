using AutoMapper;
using OBS_ACTION.CORE.Models;

namespace OBS_ACTION.Profile
{
    /// <summary>
    /// GetGiftAction hands on a copy of the cached action, so a run never changes the cache.
    /// </summary>
    public class ActionConfigProfile : AutoMapper.Profile
    {
        public ActionConfigProfile()
        {
            CreateMap<ActionConfig, ActionConfig>();
        }
    }
}
