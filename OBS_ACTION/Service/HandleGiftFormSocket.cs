/*
 * Turns an incoming gift event into queued work. It looks up the action configured for the gift,
 * then sends sound-only actions to Mp3TaskManager and all others to SourceManager. Nothing runs
 * while auto-run is switched off in ContextLocal, and gifts with no action are only logged.
 */
using OBS_ACTION.Request;
using static OBS_ACTION.Request.Tiknify_Event;
using OBS_ACTION.SERVICE.DbLocal;
namespace OBS_ACTION.Service
{
    public class HandleGiftFormSocket
    {
        private GetGiftAction _getGiftAction;
        private ContextLocal _context;
        private SourceManager _sourceManager;
        private Mp3TaskManager _mp3TaskManager;
        private LogApp _logApp;   
        public HandleGiftFormSocket(ContextLocal context,GetGiftAction getGiftAction, Mp3TaskManager mp3TaskManager,SourceManager sourceManager, LogApp logApp)
        {
            _context = context;
            _mp3TaskManager = mp3TaskManager;
            _getGiftAction = getGiftAction;
            _sourceManager = sourceManager;
            _logApp = logApp;
        }
        public void HandeleData(GiftEvent giftEvent)
        {
            if (!_context.IsActiveAutoRunAction)
                return;
            if (giftEvent == null)
                return;
            var action = _getGiftAction.GetActionWithGift(giftEvent.IdGift,giftEvent.Count);
            if(action.HaveActionGift == false)
            {
                _logApp.AddLog(LogApp.LogType.Action, $"Don't have any action for gift name : {giftEvent.GiftName}");
                return;
            }
            if (action.ActionConfig.OnlyMp3)
            {
                // For sound-only actions, Combo 1 plays the sound once whatever the count. Any
                // other Combo enqueues one play per gift, so a Count of 3 gives three queued plays
                // and a Count of 0 gives none.
                if(action.ActionConfig.Combo == 1) 
                    _mp3TaskManager.EnqueueMp3Task(action.ActionConfig);
                else
                {
                    for(int i = giftEvent.Count; i > 0; i--)
                    {
                        _mp3TaskManager.EnqueueMp3Task(action.ActionConfig);
                    }
                }
            }
            else
            {
                // For source actions, Combo 1 makes one task that repeats Count times; for
                // example, Count 3 shows the source three times in a row. Any other Combo runs it
                // once, whatever the count.
                if (action.ActionConfig.Combo == 1)
                {
                    _logApp.AddLog(LogApp.LogType.Action, $"Run action gift name : {giftEvent.GiftName} combo action :{action.ActionConfig.Combo} run repeat : {giftEvent.Count}");
                    _sourceManager.AddTask(action.ActionConfig,giftEvent.Count);
                }else
                {
                    _logApp.AddLog(LogApp.LogType.Action, $"Run action gift name : {giftEvent.GiftName} combo action :{action.ActionConfig.Combo} run repeat : 1");
                    _sourceManager.AddTask(action.ActionConfig, 1);
                }
            }
        }
    }
}
