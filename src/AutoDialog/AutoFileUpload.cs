using System.Threading;
using WebEcs;

namespace AutoDialog
{
    /// <summary>
    /// Answers, on its own thread, the choose-file dialog that IE opens when the file box is
    /// clicked: enters the path and presses Open.
    /// </summary>
    public class AutoFileUpload
    {
        private readonly Thread thread;

        public AutoFileUpload(MedicaidMaMain main, IeDriver driver, string sPath)
        {
            uint uIeProcessId = DialogWindow.ProcessOf(driver.GetWindowHandle());
            thread = new Thread(() => DialogWindow.Answer(main, main.sFileUploadDialogTitle, uIeProcessId, 30, sPath, main.sOpenButtonCaption)) { IsBackground = true };
            thread.Start();
        }

        // wait at most the seconds for the dialog to be answered
        public void WaitForFileUpload(int iSeconds)
        {
            thread.Join(iSeconds * 1000);
        }
    }
}
