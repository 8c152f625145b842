using System.IO;
using System.Threading;
using WebEcs;

namespace AutoDialog
{
    /// <summary>
    /// Answers, on its own thread, IE's file-download dialog with Save and its save-as dialog with
    /// the folder and file name, so the file is saved there.
    /// </summary>
    public class AutoFileDownload
    {
        private readonly Thread thread;
        private readonly string sPath;

        public AutoFileDownload(MedicaidMaMain main, string sDirectory, string sFileName)
        {
            sPath = sDirectory + sFileName;
            thread = new Thread(() =>
            {
                if (DialogWindow.Answer(main, main.sFileDownloadDialogTitle, 0, 10, null, main.sSaveButtonCaption))
                {
                    DialogWindow.Answer(main, main.sSaveAsDialogTitle, 0, 10, sPath, main.sSaveButtonCaption);
                }
            }) { IsBackground = true };
            thread.Start();
        }

        // whether the file stands in the folder once the dialogs are answered, within a bounded wait
        public bool FileDownloaded()
        {
            thread.Join(30000);
            for (int i = 0; i < 20 && File.Exists(sPath) == false; i++)
            {
                Thread.Sleep(250);
            }
            return File.Exists(sPath);
        }
    }
}
