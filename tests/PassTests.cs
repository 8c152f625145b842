/*
 * End-to-end checks of MedicaidMa.exe. Each test writes a startup script, usually starts a Portal,
 * and runs one Pass to its end. It then asserts on the Activity, Capture, Error and Status logs
 * and on the upload, download and portal folders. In these scripts TransmitMode 1 uploads, 2
 * downloads 999 files, 4 downloads 835 files, and 0 uploads and downloads in one session. Each
 * error line begins with a level: 5 for a refused login or an unreachable URL, 3 for a failed
 * selection and 4 for a failed password change.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace WebEcs.Tests
{
    public class StartAndFinishTests
    {
        [Fact]
        public void PassRecordsStartAndFinishAndEndsWhenThePortalCannotBeRetrieved()
        {
            // Nothing is started on port 9 here, so the first retrieval fails and the pass must
            // end before logging in.
            Pass pass = new Pass("http://127.0.0.1:9" + Portal.LoginPath, "<TransmitMode>2</TransmitMode>" + Pass.Login);
            pass.Run();

            Assert.Contains("Medicaid MA Web ECS Started", pass.Activity);
            Assert.Contains("Medicaid MA Web ECS Started", pass.Capture);
            Assert.Contains("Medicaid MA Web ECS Finished", pass.Activity);
            Assert.EndsWith("</Capture>", pass.Capture);
            Assert.Contains("5 URL 'http://127.0.0.1:9" + Portal.LoginPath + "' could not be retrieved", pass.Errors);
            Assert.DoesNotContain("Logging in", pass.Activity);
            // Pass never creates Download, so its existence shows that the program made it.
            Assert.True(Directory.Exists(pass.Upload) && Directory.Exists(pass.Download));
            // Because Pass.Mono sets HOME to the pass folder, mono's registry for this run lies
            // under .mono there, and the program's browser settings are read back from it.
            string registry = Path.Combine(pass.Folder, ".mono", "registry", "CurrentUser", "software", "microsoft");
            Assert.Contains(pass.Download, File.ReadAllText(Path.Combine(registry, "internet explorer", "values.xml")));
            Assert.Contains("PopupMgr", File.ReadAllText(Path.Combine(registry, "internet explorer", "new windows", "values.xml")));
            string domains = Path.Combine(registry, "windows", "currentversion", "internet settings", "zonemap", "domains", "state.ma.us");
            Assert.True(File.Exists(Path.Combine(domains, "newmmis-portal.ehs", "values.xml")));
            Assert.True(File.Exists(Path.Combine(domains, "mmis-portal-tptest.ehs", "values.xml")));
        }

        [Fact]
        public void AbortFileEndsThePass()
        {
            using (Portal portal = new Portal())
            {
                Pass pass = new Pass(portal, "<TransmitMode>2</TransmitMode>" + Pass.Login + "<DownloadFrom>01/01/2020</DownloadFrom><DownloadThru>12/31/2099</DownloadThru>");
                pass.Run(() =>
                {
                    // Polls every 100 ms until login has begun, then writes Abort.ccs; the program
                    // must record the abort in all three logs, skip Logout and delete the file.
                    while (!pass.Activity.Contains("Logging in"))
                    {
                        Thread.Sleep(100);
                    }
                    File.WriteAllText(pass.FileOf("Abort.ccs"), "");
                });

                Assert.Contains("aborted by user", pass.Activity);
                Assert.Contains("aborted by user", pass.Capture);
                Assert.Contains("aborted by user", pass.Errors);
                Assert.Contains("Medicaid MA Web ECS Finished", pass.Activity);
                Assert.DoesNotContain("Logout", pass.Activity);
                Assert.False(File.Exists(pass.FileOf("Abort.ccs")));
            }
        }
    }

    public class UploadTests
    {
        [Fact]
        public void UploadSendsEveryFileAndRecordsItsTrackingNumber()
        {
            using (Portal portal = new Portal())
            {
                Pass pass = new Pass(portal, "<TransmitMode>1</TransmitMode>" + Pass.Login);
                // Two files, so that two uploads, two tracking numbers and two file dialogs can be
                // counted.
                File.WriteAllText(pass.Upload + "claims1.837", "ISA*first");
                File.WriteAllText(pass.Upload + "claims2.837", "ISA*second");
                pass.Run();

                // Each sent file is removed from the upload folder.
                Assert.Empty(Directory.GetFiles(pass.Upload));
                // Tracking numbers are the digits after each WEB_ECS_TRACKING_NUMBER= in Status,
                // and the two files must yield two distinct ones.
                string[] tracking = Regex.Matches(pass.Status, "WEB_ECS_TRACKING_NUMBER=(\\d+)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
                string[] stored = Directory.GetFiles(portal.Uploads).Select(Path.GetFileName).ToArray();
                Assert.Equal(2, tracking.Distinct().Count());
                // the portal stores each file under the tracking number it answered
                Assert.Equal(tracking.OrderBy(t => t), stored.Select(n => n.Split('_')[0]).OrderBy(t => t));
                // Dropping the '<tracking>_' prefix leaves the original names, so
                // '123_claims1.837' gives 'claims1.837'.
                Assert.Equal(new[] { "claims1.837", "claims2.837" }, stored.Select(n => n.Substring(n.IndexOf('_') + 1)).OrderBy(n => n));
                Assert.Equal(2, Regex.Matches(pass.Capture, "Answered dialog 'Choose File to Upload'").Count);
                // Production button id; the testing-host test expects the variant spelled 'i_d11'.
                Assert.Contains("uploadBatchFiles_4_id11:uploadBatchFiles_4_id13' to upload file", pass.Capture);
            }
        }

        [Fact]
        public void UploadOnTheTestingHostUsesItsSendButton()
        {
            // testing: true adds the 'testing' argument to the portal, and RunMode 1 puts the
            // program into the testing mode checked below.
            using (Portal portal = new Portal(testing: true))
            {
                Pass pass = new Pass(portal, "<TransmitMode>1</TransmitMode><RunMode>1</RunMode>" + Pass.Login);
                File.WriteAllText(pass.Upload + "claims.837", "ISA*test");
                pass.Run();

                Assert.Contains("Uploading Claims in Testing Mode", pass.Capture);
                Assert.Contains("uploadBatchFiles_4_i_d11:uploadBatchFiles_4_id13' to upload file", pass.Capture);
                Assert.Contains("was successfully uploaded", pass.Activity);
                Assert.Single(Directory.GetFiles(portal.Uploads));
            }
        }
    }

    public class DownloadTests
    {
        /// <summary>
        /// Three 999 files, dated 28 February, 2 March and 31 March 2026, and one 835 file dated 15
        /// March 2026.
        /// </summary>
        private static Portal PortalWithResponses()
        {
            Portal portal = new Portal();
            portal.AddResponse("first.999", new DateTime(2026, 3, 2));
            portal.AddResponse("second.999", new DateTime(2026, 3, 31));
            portal.AddResponse("early.999", new DateTime(2026, 2, 28));
            portal.AddResponse("remittance.835", new DateTime(2026, 3, 15));
            return portal;
        }

        /// <summary>
        /// Both ends count as inside: the files dated 2 March and 31 March are saved, while 28
        /// February is left out.
        /// </summary>
        private const string Range = "<DownloadFrom>03/01/2026</DownloadFrom><DownloadThru>03/31/2026</DownloadThru>";

        [Fact]
        public void DownloadEmptiesTheFolderAndSavesThe999sOfTheRange()
        {
            using (Portal portal = PortalWithResponses())
            {
                Pass pass = new Pass(portal, "<TransmitMode>2</TransmitMode>" + Pass.Login + Range);
                Directory.CreateDirectory(pass.Download);
                // A leftover file in a pre-made download folder must be gone after the run.
                File.WriteAllText(pass.Download + "old.999", "from an earlier run");
                pass.Run();

                // Only the two March 999s remain: early.999 falls before the range, remittance.835
                // is not a 999, and old.999 was cleared.
                Assert.Equal(new[] { "first.999", "second.999" }, Directory.GetFiles(pass.Download).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal("ISA*first.999", File.ReadAllText(pass.Download + "first.999"));
            }
        }

        [Fact]
        public void DownloadOf835sTakesThemWhenTheScriptListsNoFileType()
        {
            using (Portal portal = PortalWithResponses())
            {
                // Mode 4 with no file type in the script selects 835s, so of the four responses
                // only the March 835 is saved.
                Pass pass = new Pass(portal, "<TransmitMode>4</TransmitMode>" + Pass.Login + Range);
                pass.Run();

                Assert.Equal(new[] { "remittance.835" }, Directory.GetFiles(pass.Download).Select(Path.GetFileName));
            }
        }
    }

    public class UploadAndDownloadTests
    {
        [Theory]
        [InlineData("")]
        [InlineData("<WebBrowser>1</WebBrowser>")]
        public void OneSessionUploadsDownloadsAndLogsOut(string webBrowser)
        {
            using (Portal portal = new Portal())
            {
                // The response and both range ends use today, so the response falls inside the
                // range.
                portal.AddResponse("response.999", DateTime.Today);
                Pass pass = new Pass(portal, "<TransmitMode>0</TransmitMode>" + Pass.Login + webBrowser
                    + "<DownloadFrom>" + DateTime.Today.ToString("MM/dd/yyyy") + "</DownloadFrom><DownloadThru>" + DateTime.Today.ToString("MM/dd/yyyy") + "</DownloadThru>");
                File.WriteAllText(pass.Upload + "claims.837", "ISA*claims");
                pass.Run();

                Assert.Single(Directory.GetFiles(portal.Uploads));
                Assert.Contains("WEB_ECS_TRACKING_NUMBER=", pass.Status);
                Assert.True(File.Exists(pass.Download + "response.999"));
                // after the upload only the download link is clicked
                Assert.Single(Regex.Matches(pass.Activity, "clicking link 'Manage Claims and Payments'"));
                Assert.Contains("Navigating to file download page, clicking link 'Download Responses'", pass.Activity);
                // the logout page's popup is answered
                Assert.Contains("Closed IE popup 'Message from webpage'", pass.Capture);
                Assert.Contains("Medicaid MA Web ECS Finished", pass.Activity);
            }
        }
    }

    public class SelectionErrorTests
    {
        [Theory]
        [InlineData("1", "upload")]
        [InlineData("2", "download")]
        public void SubmitterIdThePortalDoesNotListEndsTheStepWithItsError(string transmitMode, string step)
        {
            using (Portal portal = new Portal())
            {
                Pass pass = new Pass(portal, "<TransmitMode>" + transmitMode + "</TransmitMode>" + Pass.Login.Replace("1100001", "9999999"));
                File.WriteAllText(pass.Upload + "claims.837", "ISA*claims");
                pass.Run();

                // The selection error must open Error.log, and no upload may reach the portal.
                Assert.StartsWith("3 Could not set selection boxes for " + step + ": ", pass.Errors);
                Assert.Empty(Directory.GetFiles(portal.Uploads));
                // Unlike a refused login, this failure still ends with a logout.
                Assert.Contains("Logout", pass.Activity);
            }
        }
    }

    public class ViewModeTests
    {
        [Fact]
        public void ViewModeShowsInternetExplorerWhileItWorks()
        {
            using (Portal portal = new Portal())
            {
                Pass pass = new Pass(portal, "<TransmitMode>2</TransmitMode><ViewMode>1</ViewMode>" + Pass.Login);
                string windows = "";
                pass.Run(() =>
                {
                    // Lists the X window tree every 200 ms, at most 100 times (about 20 seconds),
                    // until an Internet Explorer window appears; windows keeps the last listing
                    // for the checks.
                    for (int i = 0; i < 100 && !windows.Contains("Service Center - Windows Internet Explorer"); i++)
                    {
                        Thread.Sleep(200);
                        ProcessStartInfo xwininfo = new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true };
                        windows = Process.Start(xwininfo).StandardOutput.ReadToEnd();
                    }
                });

                Assert.Contains("\"MassHealth Provider Online Service Center - Windows Internet Explorer\"", windows);
                Assert.Contains("Login was successful", pass.Activity);
            }
        }
    }

    public class LoginTests
    {
        [Theory]
        [InlineData("provider1", "Wrong1", "login name and/or password is invalid")]
        [InlineData("", "Secret1", "username required and not set")]
        [InlineData("provider1", "", "password required and not set")]
        public void RefusedLoginEndsThePassAtErrorLevel5(string username, string password, string reason)
        {
            using (Portal portal = new Portal())
            {
                Pass pass = new Pass(portal, "<TransmitMode>2</TransmitMode><Username>" + username + "</Username><Password>" + password + "</Password>");
                pass.Run();

                // After Trim, Error.log must hold exactly this one line.
                Assert.Equal("5 Login was unsuccessful, " + reason, pass.Errors.Trim());
                Assert.DoesNotContain("Logout", pass.Activity);
            }
        }

        [Theory]
        [InlineData("NewPass1", "WEB_ECS_PASSWORD_CHANGE=NewPass1", "")]
        [InlineData("", "", "4 Failed to change password from ******** to ********")]
        public void ExpiredPasswordIsChanged(string newPassword, string status, string error)
        {
            // The account's last field is 1 rather than the default 0, and the script logs in with
            // its old password.
            using (Portal portal = new Portal("expired1 OldPass1 1100003 1"))
            {
                Pass pass = new Pass(portal, "<TransmitMode>2</TransmitMode><Username>expired1</Username><Password>OldPass1</Password><NewPassword>" + newPassword + "</NewPassword>");
                pass.Run();

                // With a new password, Status holds exactly the change line; without one, Status
                // is empty and the level 4 error with masked passwords is logged.
                Assert.Equal(status, pass.Status.Trim());
                // An empty expected error passes whatever Error.log holds, so the first case rests
                // on Status alone.
                Assert.Contains(error, pass.Errors);
            }
        }
    }
}
