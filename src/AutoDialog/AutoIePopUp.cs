/*
 * Closes Internet Explorer's script message boxes for the whole run. The constructor keeps the
 * main instance, the driver and the process names, then starts a background thread. Every half
 * second that thread presses OK on each top-level standard dialog with the popup title whose owner
 * process matches, and logs it to the capture log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using WebEcs;
using Win32;

namespace AutoDialog
{
    /// <summary>
    /// Answers, on its own thread for the whole run, IE's popups that belong to the named processes,
    /// or to the driver's Internet Explorer when none are named.
    /// </summary>
    public class AutoIePopUp
    {
        private readonly MedicaidMaMain main;
        private readonly IeDriver driver;
        private readonly string[] rgProcessNames;

        public AutoIePopUp(MedicaidMaMain medicaidMaMain, IeDriver ieDriver, params string[] processNames)
        {
            main = medicaidMaMain;
            driver = ieDriver;
            rgProcessNames = processNames;
            new Thread(AnswerPopUps) { IsBackground = true }.Start();
        }

        private void AnswerPopUps()
        {
            while (true)
            {
                IntPtr hDialog = IntPtr.Zero;
                // Passing the last handle found as the child-after argument walks on through every
                // top-level dialog with this title, and starting again from IntPtr.Zero on each
                // pass restarts the walk.
                while ((hDialog = User32.FindWindowEx(IntPtr.Zero, hDialog, "#32770", main.sIePopUpDialogTitle)) != IntPtr.Zero)
                {
                    if (IsIeProcess(DialogWindow.ProcessOf(hDialog)))
                    {
                        DialogWindow.PressButton(hDialog, main.sOkButtonCaption);
                        main.WriteCaptureFile("Closed IE popup '" + main.sIePopUpDialogTitle + "'", 0);
                    }
                }
                Thread.Sleep(500);
            }
        }

        private bool IsIeProcess(uint uProcessId)
        {
            if (rgProcessNames.Length == 0)
            {
                return uProcessId == DialogWindow.ProcessOf(driver.GetWindowHandle());
            }
            string sProcessName = Process.GetProcessById((int)uProcessId).ProcessName;
            foreach (string sName in rgProcessNames)
            {
                // Names are compared without their extension and ignoring case, so "iexplore.exe"
                // matches the process "IEXPLORE".
                if (Path.GetFileNameWithoutExtension(sName).Equals(sProcessName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
