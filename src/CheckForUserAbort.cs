using System.IO;
using System.Threading;

namespace WebEcs
{
    /// <summary>
    /// Watches, on its own thread for the whole run, for the abort file that PelreTo writes beside
    /// the logs when the user stops the run, and ends the run when it appears.
    /// </summary>
    public class CheckForUserAbort
    {
        private readonly MedicaidMaMain main;

        public CheckForUserAbort(MedicaidMaMain medicaidMaMain, IeDriver driver)
        {
            main = medicaidMaMain;
            new Thread(WatchForAbort) { IsBackground = true }.Start();
        }

        private void WatchForAbort()
        {
            while (File.Exists(WebEcsBase.ABORT_FILE) == false)
            {
                Thread.Sleep(500);
            }
            main.WriteActivityFile("Medicaid MA Web ECS aborted by user");
            main.WriteCaptureFile("Medicaid MA Web ECS aborted by user", 1);
            main.WriteErrorFile("Medicaid MA Web ECS aborted by user", 5);
            File.Delete(WebEcsBase.ABORT_FILE);
            main.QuitWebAgent("Medicaid MA");
        }
    }
}
