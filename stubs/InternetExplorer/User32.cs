// Stand-in for Windows' window functions (user32.dll), which can't be had here. It holds the
// dialogs that the Internet Explorer stand-in opens and answers the calls AutoDialog makes over them:
// finding a window by class and title, its child edit box and buttons, setting text, clicking and
// closing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Win32
{
    public static class User32
    {
        public const uint WM_SETTEXT = 0x000C;
        public const uint WM_CLOSE = 0x0010;
        public const uint BM_CLICK = 0x00F5;

        public static IntPtr FindWindow(string lpClassName, string lpWindowName)
        {
            return FindWindowEx(IntPtr.Zero, IntPtr.Zero, lpClassName, lpWindowName);
        }

        // children of the parent (top-level windows for IntPtr.Zero) after hwndChildAfter that match
        public static IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow)
        {
            lock (Window.All)
            {
                bool bAfter = hwndChildAfter == IntPtr.Zero;
                foreach (Window window in Window.All.Values)
                {
                    if (window.Parent != hwndParent)
                    {
                        continue;
                    }
                    if (bAfter && (lpszClass == null || lpszClass == window.ClassName) && (lpszWindow == null || lpszWindow == window.Text))
                    {
                        return window.Handle;
                    }
                    bAfter = bAfter || window.Handle == hwndChildAfter;
                }
                return IntPtr.Zero;
            }
        }

        public static IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, string lParam)
        {
            Window window = Window.Get(hWnd);
            if (window != null && Msg == WM_SETTEXT)
            {
                window.Text = lParam;
            }
            return IntPtr.Zero;
        }

        // a button's click closes its dialog with that button pressed; WM_CLOSE closes with none
        public static IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam)
        {
            Window window = Window.Get(hWnd);
            if (window != null && Msg == BM_CLICK && window.ClassName == "Button")
            {
                Window.Get(window.Parent).Close(window.Text);
            }
            if (window != null && Msg == WM_CLOSE)
            {
                window.Close(null);
            }
            return IntPtr.Zero;
        }

        public static uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId)
        {
            lpdwProcessId = Window.Get(hWnd) == null ? 0 : (uint)Process.GetCurrentProcess().Id;
            return 0;
        }
    }

    // a window of the stand-in: top-level windows and dialogs of the IE stand-in and their controls
    internal class Window
    {
        internal static readonly SortedDictionary<IntPtr, Window> All = new SortedDictionary<IntPtr, Window>(Comparer<IntPtr>.Create((a, b) => a.ToInt64().CompareTo(b.ToInt64())));
        private static int iLastHandle = 0x100;

        public IntPtr Handle;
        public IntPtr Parent;
        public string ClassName;
        public string Text;
        public string Pressed;
        private readonly ManualResetEvent closed = new ManualResetEvent(false);

        internal Window(IntPtr parent, string className, string text)
        {
            Parent = parent;
            ClassName = className;
            Text = text;
            lock (All)
            {
                Handle = new IntPtr(iLastHandle += 2);
                All.Add(Handle, this);
            }
        }

        internal static Window Get(IntPtr hWnd)
        {
            Window window;
            lock (All)
            {
                return All.TryGetValue(hWnd, out window) ? window : null;
            }
        }

        // opens a dialog with an edit box (unless editText is null) and buttons, and blocks until
        // it closes; returns the caption of the button pressed (null when closed without one)
        internal static string ShowDialog(string title, ref string editText, params string[] buttons)
        {
            Window dialog = new Window(IntPtr.Zero, "#32770", title);
            Window edit = editText == null ? null : new Window(dialog.Handle, "Edit", editText);
            foreach (string button in buttons)
            {
                new Window(dialog.Handle, "Button", button);
            }
            dialog.closed.WaitOne();
            if (edit != null)
            {
                editText = edit.Text;
            }
            return dialog.Pressed;
        }

        internal void Close(string pressed)
        {
            lock (All)
            {
                List<IntPtr> handles = new List<IntPtr>();
                foreach (Window window in All.Values)
                {
                    if (window.Parent == Handle)
                    {
                        handles.Add(window.Handle);
                    }
                }
                handles.Add(Handle);
                handles.ForEach(h => All.Remove(h));
            }
            Pressed = pressed;
            closed.Set();
        }
    }
}
