/*
 * Calls single steps of MedicaidMaMain from the test process, against a Portal or an unreachable
 * address, setting up only what those steps use.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

namespace WebEcs.Tests
{
    // steps that no pass reaches, run in this process on a main instance whose constructor (the
    // whole pass) is skipped; only the base constructor, which opens the capture log, runs
    public class StepTests
    {
        /// <summary>
        /// Switches to the pass folder, where Pass wrote Startup.ccs, then loads the script, sets
        /// up OS specifics and a fresh WebScript, in that order.
        /// </summary>
        private static MedicaidMaMain NewMain(Pass pass)
        {
            Environment.CurrentDirectory = pass.Folder;
            MedicaidMaMain main = (MedicaidMaMain)FormatterServices.GetUninitializedObject(typeof(MedicaidMaMain));
            typeof(WebEcsBase).GetConstructor(Type.EmptyTypes).Invoke(main, null);
            main.LoadStartupScript();
            main.InitializeOsSpecifics();
            main.webScript = new WebScript();
            main.webScript.InitializeWebScript();
            return main;
        }

        [Fact]
        public void UploadAndDownloadPagesAreReachedByUrl()
        {
            using (Portal portal = new Portal())
            {
                MedicaidMaMain main = NewMain(new Pass(portal, "<RunMode>0</RunMode>" + Pass.Login));
                main.ieDriver = new IeDriver();
                // The test supplies the IeDriver and hands it the capture writer the base
                // constructor opened.
                main.ieDriver.InitializeCaptureLog(main.XmlCaptureWriter);

                // && skips the login when navigation fails, and the upload page is tried only
                // after a successful login.
                Assert.True(main.NavigateToWebsite() && main.LoginToWebsite());
                Assert.True(main.NavigateToUploadPage());
                main.ieDriver.GetElementTextById(main.webScript.sUploadFileEditBox);
                Assert.True(main.NavigateToDownloadPage());
                main.ieDriver.GetElementTextById(main.webScript.sDownloadSearchButtonProduction);
            }
        }

        [Fact]
        public void DownloadThatNeverArrivesIsNotCounted()
        {
            Pass pass = new Pass("http://127.0.0.1:9/", "");
            MedicaidMaMain main = NewMain(pass);

            // The file is never written to the download folder, so FileDownloaded must report
            // false.
            Assert.False(new AutoDialog.AutoFileDownload(main, pass.Download, "missing.999").FileDownloaded());
        }
    }
}
