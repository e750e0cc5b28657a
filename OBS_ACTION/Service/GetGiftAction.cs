/*
 * Picks the configured action a gift triggers: it filters the local ActionConfigs store by gift id
 * and maps the chosen entry to ActionConfig with AutoMapper.
 */
using AutoMapper;
using OBS_ACTION.CORE.Models;
using OBS_ACTION.Request;
using OBS_ACTION.SERVICE.DbLocal;
using System.Linq;

namespace OBS_ACTION.Service
{
    public class GetGiftAction
    {
        private readonly ContextLocal _context;
        private readonly IMapper _mapper;
        public GetGiftAction(ContextLocal context, IMapper mapper)
        {
            _context = context;
            _mapper = mapper;
        }
        public DataActionConfig GetActionWithGift(int giftId, int total)
        {
            var actions = _context.ActionConfigs.Values.Where(e => e.IdGift == giftId).OrderByDescending(e=>e.Combo).ToList();
            if (actions.Count == 0) return new DataActionConfig();
            // A single match is returned whatever total is, even when total is below its Combo.
            if (actions.Count == 1)
                return new DataActionConfig
                {
                    HaveActionGift = true,
                    ActionConfig = _mapper.Map<ActionConfig>(actions[0])
                };
            // The list is sorted by Combo descending, so this takes the highest Combo not above
            // total. With combos 10, 5 and 1 and a total of 7, it picks 5; with a total of 0 it
            // finds none.
            var action = actions.Where(e => e.Combo <= total).FirstOrDefault();
            if (action is null) return new DataActionConfig();
            return new DataActionConfig
            {
                HaveActionGift = true,
                ActionConfig = _mapper.Map<ActionConfig>(action)
            };
        }
    }
}
