/*
 * Runs configured actions from global key presses. Once RegisterService installs a system-wide
 * keyboard hook, each allowed key is turned into its WPF key name. The first ActionConfig with
 * that Hotkey is then queued once in SourceManager. Dispose detaches the handler and releases the
 * hook.
 */
using Gma.System.MouseKeyHook;
using OBS_ACTION.CORE.Models;
using OBS_ACTION.SERVICE.DbLocal;
using System.Linq;
using System.Windows.Forms;

namespace OBS_ACTION.Service
{
    public class HotkeyRunActionService
    {
        private readonly ContextLocal _context;
        private readonly SourceManager _sourceManager;
        private IKeyboardMouseEvents _globalHook; 
        public HotkeyRunActionService(ContextLocal contextLocal,SourceManager sourceManager) 
        {
            _context = contextLocal;
            _sourceManager = sourceManager; 
        }
        public void RegisterService()
        {
            _globalHook  = Hook.GlobalEvents();
            _globalHook.KeyDown += OnKeyDown;
        }
        private void OnKeyDown(object sender,KeyEventArgs e)
        {
            if (IsValidHotKey(e.KeyCode))
            {
                // The key is matched by its WPF Key name, such as "F5" or "Next", as the action
                // windows store it.
                RunActionByHotKey(System.Windows.Input.KeyInterop.KeyFromVirtualKey((int)e.KeyCode).ToString());
            }
        }
        /// <summary>
        /// Only Tab, PageUp, PageDown, Left, Right, F1 to F12 and NumPad0 to NumPad9 pass; the
        /// range checks rely on those Keys values being consecutive. Other keys are ignored.
        /// </summary>
        private bool IsValidHotKey(Keys keyCode)
        {
            switch (keyCode)
            {
                case Keys.Tab:
                case Keys.PageDown:
                case Keys.PageUp:
                case Keys.Right:
                case Keys.Left:
                    return true;
            }

            // Danh sách các phím được phép làm hotkey
            return  
                   (keyCode >= Keys.F1 && keyCode <= Keys.F12) || // Nút F1-F12
                   (keyCode >= Keys.NumPad0 && keyCode <= Keys.NumPad9);     // Numpad 0-9
        }
        /// <summary>
        /// If several actions share a hotkey, only the first one the dictionary enumerates runs,
        /// and a key with no action does nothing. Each press queues a single repeat.
        /// </summary>
        private void RunActionByHotKey(string key)
        {
            var action = _context.ActionConfigs.Values.FirstOrDefault(a => a.Hotkey == key);
            if (action == null)
                return;
            _sourceManager.AddTask(action, 1);
        }
        /// <summary>
        /// Without a prior RegisterService call, _globalHook is null and nothing happens.
        /// </summary>
        public void Dispose()
        {
            if(_globalHook != null)
            {
                _globalHook.KeyDown -= OnKeyDown;
                _globalHook.Dispose();
            }
        }
    }
}
