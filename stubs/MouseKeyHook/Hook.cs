// Stand-in for the MouseKeyHook package, which the registry here does not serve: system-wide key
// presses through a low-level keyboard hook (user32 WH_KEYBOARD_LL), with only the members
// OBS_ACTION calls. The hook needs a message loop on the thread that installs it.
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook;

public interface IKeyboardMouseEvents : IDisposable
{
    event KeyEventHandler KeyDown;
}

public static class Hook
{
    public static IKeyboardMouseEvents GlobalEvents()
    {
        return new GlobalKeyboardEvents();
    }
}

internal sealed class GlobalKeyboardEvents : IKeyboardMouseEvents
{
    private const int WH_KEYBOARD_LL = 13;
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_SYSKEYDOWN = 0x0104;

    private delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, uint dwThreadId);

    [DllImport("user32.dll")]
    private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll")]
    private static extern bool UnhookWindowsHookEx(IntPtr hhk);

    [DllImport("kernel32.dll")]
    private static extern IntPtr GetModuleHandle(string? lpModuleName);

    // Kept in a field so the collector does not free the delegate while Windows still calls it.
    private readonly LowLevelKeyboardProc _proc;
    private IntPtr _hook;

    public event KeyEventHandler? KeyDown;

    public GlobalKeyboardEvents()
    {
        _proc = HookCallback;
        _hook = SetWindowsHookEx(WH_KEYBOARD_LL, _proc, GetModuleHandle(null), 0);
    }

    private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
    {
        if (nCode >= 0 && (wParam == WM_KEYDOWN || wParam == WM_SYSKEYDOWN))
        {
            // The hook's data starts with the virtual-key code, which is the key's Keys value.
            KeyDown?.Invoke(this, new KeyEventArgs((Keys)Marshal.ReadInt32(lParam)));
        }
        return CallNextHookEx(_hook, nCode, wParam, lParam);
    }

    public void Dispose()
    {
        if (_hook != IntPtr.Zero)
        {
            UnhookWindowsHookEx(_hook);
            _hook = IntPtr.Zero;
        }
    }
}
