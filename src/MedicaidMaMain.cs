using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Collections;

//---------------------------------------------------------------------------
//
//  MEDICAID MA WEB ECS
//
//  This web ecs is launched by PelreTo to upload claim files and
//  download report and response files via the Medicaid MA web site.
//  It performs the following main functions:
//
//  01) Login to Medicaid MA WebSite
//  02) Navigate to website upload page
//  03) Upload files
//  04) Navigate to website download page
//  05) Download files
//  06) Logout of Medicaid MA website
//
//---------------------------------------------------------------------------


// main ecs class
namespace WebEcs
{
    /// <summary>
    /// Runs one unattended pass when constructed: log start, load the startup script, prepare
    /// folders and registry, drive the site, then quit. All work happens inside the constructor, so
    /// creating an instance starts the run.
    /// </summary>
    public class MedicaidMaMain : WebEcsBase
    {
        /// <summary>
        /// These viewer counters and the file list and url below are public so the web viewer,
        /// which is handed this instance, can read and update them.
        /// </summary>
        public int iViewerFilesUploaded = 0;
        public int iViewerFilesDownloaded = 0;
        public IeDriver ieDriver;
        public WebDriver webDriver;
        public WebViewer webViewer;
        public WebScript webScript;
        public AutoDialog.AutoIePopUp autoIePopUp;
        public CheckForUserAbort checkUserAbort;

        // this is the main thread which starts the process
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            new MedicaidMaMain();
        }

        public Hashtable htViewerFileList = new Hashtable();
        public string sViewerFileUrl = "";

        // main constructor
        public MedicaidMaMain()
        {
            // log activity file to record start message
            WriteActivityFile("Medicaid MA Web ECS Started");
            // The activity and capture logs both record the start, so each log shows where its run
            // begins before anything can fail.
            WriteCaptureFile("Medicaid MA Web ECS Started", 1);

            // load the startup script
            LoadStartupScript();

            // set default file types
            if (alFileTypes.Count == 0)
            {
                // The default file type is only applied when the startup script listed none.
                // Transmit mode "4" means an 835 download, and every other mode falls back to 999.
                // Modes "0" and "1" reach the upload path and modes "0", "2" and "4" reach the
                // download path in AutomateWebsite.
                if (sTransmitMode.Equals("4"))
                {
                    // download of 835
                    alFileTypes.Add("835");
                }
                else
                {
                    // default to standard 999
                    alFileTypes.Add("999");
                }
            }

            // initialize web script and create directories
            WriteCaptureFile("Initializing Web Script", 0);
            // The web script supplies every url, control name, page title and folder used below,
            // so it must be initialized before the directory checks that read its folder paths.
            webScript = new WebScript();
            webScript.InitializeWebScript();

            // create upload and download directories
            if (Directory.Exists(webScript.sUploadDirectory) == false)
            {
                // The upload folder is created if missing so the later file listing finds an empty
                // folder and uploads nothing instead of throwing.
                Directory.CreateDirectory(webScript.sUploadDirectory);
            }
            // The download folder must exist before it is written to the registry and before the
            // download dialog saves into it.
            if (Directory.Exists(webScript.sDownloadDirectory) == false)
            {
                Directory.CreateDirectory(webScript.sDownloadDirectory);
            }

            // initialize operating system specific variables
            InitializeOsSpecifics();

            // set download directory in registry
            SetDownloadDirectoryInRegistry(webScript.sDownloadDirectory);

            // set website as trusted
            SetWebsiteAsTrustedSiteInRegistry(webScript.sHostProduction, webScript.sDomain);
            // Both the production and testing hosts are registered, so either run mode can load
            // without a zone prompt. The popup blocker is turned off next, before any browser is
            // created.
            SetWebsiteAsTrustedSiteInRegistry(webScript.sHostTesting, webScript.sDomain);
            DisableIePopupBlocker();

            // bring up driver
            if (CheckIfUsingWebBrowser())
            {
                // In web browser mode the popup handler and abort checker are built with no IE
                // driver, because the WebViewer form drives the site. Application.Run blocks until
                // that form closes, so the quit below only runs afterwards.
                new AutoDialog.AutoIePopUp(this, null, "MedicaidMa.exe", "MedicaidMa.svchost.exe");
                new CheckForUserAbort(this, null);

                WriteCaptureFile("Initializing Web Driver", 0);
                webDriver = new WebDriver();
                webDriver.InitializeCaptureLog(XmlCaptureWriter);

                // create the web viewer and run it
                webViewer = new WebViewer(this);
                Application.Run(webViewer);
            }
            else
            {
                WriteCaptureFile("Initializing IE driver", 0);
                // The driver is made visible only in view mode, so unattended runs stay hidden.
                ieDriver = new IeDriver();
                ieDriver.InitializeCaptureLog(XmlCaptureWriter);
                ieDriver.MakeVisible(CheckIfUsingViewMode());

                new AutoDialog.AutoIePopUp(this, ieDriver);
                new CheckForUserAbort(this, ieDriver);

                // loop through and process any uploading or downloading
                AutomateWebsite();
            }

            // quit the web agent
            QuitWebAgent("Medicaid MA");
        }

        // loop through and process the website
        public void AutomateWebsite()
        {
            // navigate to the medicaid MA website
            if (NavigateToWebsite())
            {
                // Each step only runs if the one before it succeeded. A failed navigation or login
                // skips upload, download and logout entirely, so a failed login never reaches the
                // logout.
                if (LoginToWebsite())
                {
                    // if upload files has been specified, upload the claims files
                    if (sTransmitMode.Equals("0") || sTransmitMode.Equals("1"))
                    {
                        // The upload page is reached by clicking through menu links, not by direct
                        // url.
                        if (NavigateToUploadPageAlt())
                        {
                            UploadClaimsFile();
                        }
                    }

                    // if download files has been specified, download the reports and responses
                    if (sTransmitMode.Equals("0") || sTransmitMode.Equals("2") || sTransmitMode.Equals("4"))
                    {
                        // Mode "0" does both upload and download in one session. In web browser
                        // mode the download is handed to a new WebViewer form, and this call
                        // blocks until that form closes; logout runs only after that.
                        if (CheckIfUsingWebBrowser())
                        {
                            WriteCaptureFile("Initializing Web Driver", 0);
                            webDriver = new WebDriver();
                            webDriver.InitializeCaptureLog(XmlCaptureWriter);

                            // create the web viewer and run it
                            webViewer = new WebViewer(this);
                            Application.Run(webViewer);
                        }
                        else
                        {
                            // After an upload in mode "0" the browser is already inside the batch
                            // claims section, so the download page method skips the first two menu
                            // clicks in that case.
                            if (NavigateToDownloadPageAlt())
                            {
                                DownloadReportFiles();
                            }
                        }
                    }
                    // logout from the website
                    LogoutFromWebsite();
                }
            }
        }

        // navigate to the starting url for the website
        public bool NavigateToWebsite()
        {
            // sUrl is declared outside the try so the catch can name the url that failed.
            string sUrl = "";

            try
            {
                // Run mode "1" selects the testing site; any other value, including empty, selects
                // production.
                if (sRunMode.Equals("1"))
                {
                    // testing website
                    sUrl = webScript.sLoginUrlTesting;
                    WriteActivityFile("Navigating to URL " + webScript.sLoginUrlTesting);
                    WriteCaptureFile("Navigating to URL " + webScript.sLoginUrlTesting, 0);
                    ieDriver.NavigateToUrl(webScript.sLoginUrlTesting, true);
                    // A fixed one second pause lets the page settle before the certificate and
                    // connection checks read it.
                    Thread.Sleep(1000);
                }
                else
                {
                    // set url to production website
                    sUrl = webScript.sLoginUrlProduction;
                    WriteActivityFile("Navigating to URL " + webScript.sLoginUrlProduction);
                    WriteCaptureFile("Navigating to URL " + webScript.sLoginUrlProduction, 0);
                    ieDriver.NavigateToUrl(webScript.sLoginUrlProduction, true);
                    Thread.Sleep(1000);
                }

                // check for any server security certificate dialog error
                CheckForIe7SecurityCertificateError(ieDriver);

                // check for any connection errors
                if (CheckForUrlNotRetrievedError(ieDriver, sUrl))
                {
                    // A connection error ends the run before login is attempted.
                    return false;
                }

                // wait after the popup ie dialog has been closed
                Thread.Sleep(1000);

                // return success
                return true;
            }
            catch (Exception e)
            {
                WriteExceptionError("Cannot access '" + sUrl + "' ", e);
                return false;
            }
        }

        // logon to the medicaid MA website
        public bool LoginToWebsite()
        {
            // Returns true only when none of the three known error messages appear after submit.
            // Any unrecognised page still counts as success.
            string sLocationName;
            string sErrorMessage;

            try
            {
                // refresh associated objects on the web page
                sLocationName = ieDriver.GetLocationName();
                WriteCaptureFile("Navigated to " + sLocationName, 0);

                // enter the login name and password
                WriteActivityFile("Logging in to Medicaid MA website");
                WriteCaptureFile("Setting login edit box '" + webScript.sLoginNameEditBox + "' with login '" + sUsername + "'", 0);
                ieDriver.SetEditBoxValue(webScript.sLoginNameEditBox, sUsername);
                // The password is masked in the capture log, while the login name is written as
                // plain text.
                WriteCaptureFile("Setting password edit box '" + webScript.sPasswordEditBox + "' with password '********'", 0);
                ieDriver.SetEditBoxValue(webScript.sPasswordEditBox, sPassword);
                WriteCaptureFile("Clicking button '" + webScript.sSubmitButton + "' to login to website", 0);
                ieDriver.ClickButton(webScript.sSubmitButton, true);
                // The two second wait gives the site time to show either the home page or an
                // expired password prompt before the page is checked.
                Thread.Sleep(2000);

                // check for any expired password dialog box and bypass it
                if (ieDriver.CheckPageForMessage(webScript.sPasswordExpiredMessage))
                {
                    // A password change runs in the middle of the login, and its result is
                    // ignored. A failed change falls through to the login error checks below and
                    // is not itself treated as a failed login.
                    ChangePassword();
                }

                // check location
                sLocationName = ieDriver.GetLocationName();
                // The location is read again because the password change may have moved to another
                // page.
                WriteCaptureFile("Page after login " + sLocationName, 0);

                // look for unsuccesful login message
                if (ieDriver.CheckPageForError(webScript.sLoginFailedMessage))
                {
                    WriteActivityFile("Login was unsuccessful, login name and/or password is invalid");
                    WriteCaptureFile("Login was unsuccessful, login name and/or password is invalid", 0);
                    // All login failures use error level 5, while a failed password change uses 4,
                    // so the two can be told apart.
                    WriteErrorFile("Login was unsuccessful, login name and/or password is invalid", 5);
                    return false;
                }

                // look for usn required message
                if (ieDriver.CheckPageForError(webScript.sUsernameRequiredMessage))
                {
                    WriteActivityFile("Login was unsuccessful, username required and not set");
                    WriteCaptureFile("Login was unsuccessful, username required and not set", 0);
                    WriteErrorFile("Login was unsuccessful, username required and not set", 5);
                    return false;
                }

                // look for password required message
                if (ieDriver.CheckPageForError(webScript.sPasswordRequiredMessage))
                {
                    WriteActivityFile("Login was unsuccessful, password required and not set");
                    WriteCaptureFile("Login was unsuccessful, password required and not set", 0);
                    WriteErrorFile("Login was unsuccessful, password required and not set", 5);
                    return false;
                }

                // The home page title is logged from the script value and is not compared with the
                // actual page.
                WriteActivityFile("Login was successful, loaded home page " + webScript.sHomePageTitle);
                WriteCaptureFile("Login was successful, loaded home page " + webScript.sHomePageTitle, 0);

                // success
                return true;
            }
            catch (Exception e)
            {
                WriteExceptionError("Cannot login to website", e);
                return false;
            }
        }

        // change password with medicaid MA website
        public bool ChangePassword()
        {
            // This method expects to be on the expired password page that follows a login submit.
            // The current password is the one used for login, and the new one is entered twice for
            // confirmation.
            try
            {
                WriteActivityFile("Changing password with the Medicaid MA Transfer System");
                WriteCaptureFile("Password change request made by Medicaid MA website", 0);

                // set current password
                WriteCaptureFile("Setting current password edit box '" + webScript.sCurrentPasswordEditBox + "' with new password '********'", 0);
                ieDriver.SetEditBoxValue(webScript.sCurrentPasswordEditBox, sPassword);

                // set new password and confirmation
                WriteCaptureFile("Setting new password edit box '" + webScript.sNewPasswordEditBox + "' with new password '********'", 0);
                ieDriver.SetEditBoxValue(webScript.sNewPasswordEditBox, sNewPassword);
                WriteCaptureFile("Setting re-enter new password edit box '" + webScript.sConfirmNewPasswordEditBox + "' with new password '********'", 0);
                ieDriver.SetEditBoxValue(webScript.sConfirmNewPasswordEditBox, sNewPassword);
                WriteCaptureFile("Clicking button '" + webScript.sSubmitNewPasswordButton + "' to login to website with new password '********'", 0);
                ieDriver.ClickButton(webScript.sSubmitNewPasswordButton, true);
                Thread.Sleep(2000);

                // check for successful password change
                if (ieDriver.CheckPageForMessage(webScript.sPasswordChangeSuccessMessage))
                {
                    // The new password is only recorded in the status file after the site confirms
                    // the change, so a failed change leaves the stored password unchanged.
                    WriteStatusFile(WEB_ECS_PASSWORD_CHANGE, sNewPassword);
                    Thread.Sleep(2000);
                    return true;
                }

                // login password change has failed
                WriteActivityFile("Failed to change password from ******** to ********");
                WriteCaptureFile("Failed to change password from ******** to ********", 0);
                // The old and new passwords are masked in every log line.
                WriteErrorFile("Failed to change password from ******** to ********", 4);
                return false;
            }
            catch (Exception e)
            {
                WriteExceptionError("Cannot change password for website", e);
                return false;
            }
        }

        // navigate to the upload claims files page via url
        public bool NavigateToUploadPage()
        {
            // This variant loads the upload page by direct url. AutomateWebsite uses the link
            // clicking variant instead.
            try
            {
                // navigate to upload claims files page
                if (sRunMode.Equals("1"))
                {
                    // navigate to upload page for testing
                    WriteActivityFile("Navigating to file upload page '" + webScript.sUploadPageUrlTesting + "'");
                    WriteCaptureFile("Navigating to file upload page '" + webScript.sUploadPageUrlTesting + "'", 0);
                    ieDriver.NavigateToUrl(webScript.sUploadPageUrlTesting, true);
                    Thread.Sleep(1000);
                }
                else
                {
                    // navigate to upload page for production
                    WriteActivityFile("Navigating to file upload page '" + webScript.sUploadPageUrlProduction + "'");
                    WriteCaptureFile("Navigating to file upload page '" + webScript.sUploadPageUrlProduction + "'", 0);
                    ieDriver.NavigateToUrl(webScript.sUploadPageUrlProduction, true);
                    Thread.Sleep(1000);
                }

                // refresh associated objects on the web page
                string sLocationName = ieDriver.GetLocationName();
                WriteCaptureFile("Page navigated to " + sLocationName, 0);

                // look for success page
                if (sLocationName.Equals(webScript.sUploadPageTitle))
                {
                    WriteActivityFile("Successfully loaded Claims File Upload page " + webScript.sUploadPageTitle);
                    WriteCaptureFile("Successfully loaded Claims File Upload page " + webScript.sUploadPageTitle, 0);
                    return true;
                }

                // look for error page
                WriteActivityFile("Claims File Upload page " + webScript.sUploadPageTitle + " failed to load");
                WriteCaptureFile("Claims File Upload page " + webScript.sUploadPageTitle + " failed to load", 0);
                return false;
            }
            catch (Exception e)
            {
                WriteExceptionError("Cannot navigate to '" + webScript.sUploadPageTitle + "' ", e);
                return false;
            }
        }

        // navigate to the upload claims files page via clicking links
        public bool NavigateToUploadPageAlt()
        {
            // The three links must be clicked in order: Manage Claims Payments, Batch Process
            // Claims, Upload Batch Files. Each click is followed by a one second pause so the next
            // link exists before it is clicked.
            try
            {
                // navigate to Manage Claims Payments Page link
                WriteActivityFile("Navigating to file upload page, clicking link '" + webScript.sManageClaimsPaymentsLink + "'");
                WriteCaptureFile("Navigating to file upload page, clicking link '" + webScript.sManageClaimsPaymentsLink + "'", 0);
                ieDriver.ClickLink(webScript.sManageClaimsPaymentsLink, true);
                Thread.Sleep(1000);

                // navigate to Batch Process Claims Page link
                WriteActivityFile("Navigating to file upload page, clicking link '" + webScript.sBatchProcessClaimsLink + "'");
                WriteCaptureFile("Navigating to file upload page, clicking link '" + webScript.sBatchProcessClaimsLink + "'", 0);
                ieDriver.ClickLink(webScript.sBatchProcessClaimsLink, true);
                Thread.Sleep(1000);

                // navigate to Upload Batch Files Page link
                WriteActivityFile("Navigating to file upload page, clicking link '" + webScript.sUploadBatchFilesLink + "'");
                WriteCaptureFile("Navigating to file upload page, clicking link '" + webScript.sUploadBatchFilesLink + "'", 0);
                ieDriver.ClickLink(webScript.sUploadBatchFilesLink, true);
                Thread.Sleep(1000);

                // refresh associated objects on the web page
                string sLocationName = ieDriver.GetLocationName();
                WriteCaptureFile("Page navigated to " + sLocationName, 0);

                // look for success page
                if (sLocationName.Equals(webScript.sUploadPageTitle))
                {
                    WriteActivityFile("Successfully loaded Claims File Upload page " + webScript.sUploadPageTitle);
                    WriteCaptureFile("Successfully loaded Claims File Upload page " + webScript.sUploadPageTitle, 0);
                    return true;
                }

                // look for error page
                WriteActivityFile("Claims File Upload page " + webScript.sUploadPageTitle + " failed to load");
                WriteCaptureFile("Claims File Upload page " + webScript.sUploadPageTitle + " failed to load", 0);
                return false;
            }
            catch (Exception e)
            {
                WriteExceptionError("Cannot navigate to '" + webScript.sUploadPageTitle + "' ", e);
                return false;
            }
        }

        // navigate to the download claims files page via url
        public bool NavigateToDownloadPage()
        {
            // This variant loads the download page by direct url. AutomateWebsite uses the link
            // clicking variant instead.
            try
            {
                // navigate to download claims files page
                if (sRunMode.Equals("1"))
                {
                    // navigate to download page for testing
                    WriteActivityFile("Navigating to file download page '" + webScript.sDownloadPageUrlTesting + "'");
                    WriteCaptureFile("Navigating to file download page '" + webScript.sDownloadPageUrlTesting + "'", 0);
                    ieDriver.NavigateToUrl(webScript.sDownloadPageUrlTesting, true);
                    Thread.Sleep(1000);
                }
                else
                {
                    // navigate to download page for production
                    WriteActivityFile("Navigating to file download page '" + webScript.sDownloadPageUrlProduction + "'");
                    WriteCaptureFile("Navigating to file download page '" + webScript.sDownloadPageUrlProduction + "'", 0);
                    ieDriver.NavigateToUrl(webScript.sDownloadPageUrlProduction, true);
                    Thread.Sleep(1000);
                }

                // refresh associated objects on the web page
                string sLocationName = ieDriver.GetLocationName();
                WriteCaptureFile("Page navigated to " + sLocationName, 0);

                // look for success page
                if (sLocationName.Equals(webScript.sDownloadPageTitle))
                {
                    WriteActivityFile("Successfully loaded Claims File Download page " + webScript.sDownloadPageTitle);
                    WriteCaptureFile("Successfully loaded Claims File Download page " + webScript.sDownloadPageTitle, 0);
                    return true;
                }

                // look for error page
                WriteActivityFile("Claims File Download page " + webScript.sDownloadPageTitle + " failed to load");
                WriteCaptureFile("Claims File Download page " + webScript.sDownloadPageTitle + " failed to load", 0);
                return false;
            }
            catch (Exception e)
            {
                WriteExceptionError("Cannot navigate to '" + webScript.sDownloadPageTitle + "' ", e);
                return false;
            }
        }


        // navigate to the download claims files page via clicking links
        public bool NavigateToDownloadPageAlt()
        {
            // In modes "2" and "4" the session starts from the home page, so the two section links
            // are clicked first. In mode "0" the upload already left the browser in that section,
            // so only the download link is clicked.
            try
            {
                // navigate to download claims files page
                if (sTransmitMode.Equals("2") || sTransmitMode.Equals("4"))
                {
                    // navigate to Manage Claims Payments Page link
                    WriteActivityFile("Navigating to file download page, clicking link '" + webScript.sManageClaimsPaymentsLink + "'");
                    WriteCaptureFile("Navigating to file download page, clicking link '" + webScript.sManageClaimsPaymentsLink + "'", 0);
                    ieDriver.ClickLink(webScript.sManageClaimsPaymentsLink, true);
                    Thread.Sleep(1000);

                    // navigate to Batch Process Claims Page link
                    WriteActivityFile("Navigating to file download page, clicking link '" + webScript.sBatchProcessClaimsLink + "'");
                    WriteCaptureFile("Navigating to file download page, clicking link '" + webScript.sBatchProcessClaimsLink + "'", 0);
                    ieDriver.ClickLink(webScript.sBatchProcessClaimsLink, true);
                    Thread.Sleep(1000);
                }

                // navigate to Download Batch Files Page link
                WriteActivityFile("Navigating to file download page, clicking link '" + webScript.sDownloadResponsesLink + "'");
                WriteCaptureFile("Navigating to file download page, clicking link '" + webScript.sDownloadResponsesLink + "'", 0);
                ieDriver.ClickLink(webScript.sDownloadResponsesLink, true);
                Thread.Sleep(1000);

                // refresh associated objects on the web page
                string sLocationName = ieDriver.GetLocationName();
                WriteCaptureFile("Page navigated to " + sLocationName, 0);

                // look for success page
                if (sLocationName.Equals(webScript.sDownloadPageTitle))
                {
                    WriteActivityFile("Successfully loaded Claims File Download page " + webScript.sDownloadPageTitle);
                    WriteCaptureFile("Successfully loaded Claims File Download page " + webScript.sDownloadPageTitle, 0);
                    return true;
                }

                // look for error page
                WriteActivityFile("Claims File Download page " + webScript.sDownloadPageTitle + " failed to load");
                WriteCaptureFile("Claims File Download page " + webScript.sDownloadPageTitle + " failed to load", 0);
                return false;
            }
            catch (Exception e)
            {
                WriteExceptionError("Cannot navigate to '" + webScript.sDownloadPageTitle + "' ", e);
                return false;
            }
        }

        // loop through upload folder and upload any files found
        public bool UploadClaimsFile()
        {
            // The submitter id and transaction type must be chosen before any file is attached. If
            // either selection throws, no file is uploaded.
            try
            {
                // set provider id in box on upload page
                ieDriver.SetDropBoxValueAlternate(webScript.sUploadProviderIdSelectBox, sSubmitterId, true);
                Thread.Sleep(1000);

                // set upload file type for testing or production
                if (sRunMode.Equals("1"))
                {
                    WriteCaptureFile("Uploading Claims in Testing Mode", 0);
                    ieDriver.SetDropBoxValueAlternate(webScript.sUploadTransactionTypeSelectBox, webScript.sUploadSelectionTesting, true);
                }
                else
                {
                    WriteCaptureFile("Uploading Claims in Production Mode", 0);
                    ieDriver.SetDropBoxValueAlternate(webScript.sUploadTransactionTypeSelectBox, webScript.sUploadSelectionProduction, true);
                }
                Thread.Sleep(1000);
            }
            catch (Exception e)
            {
                WriteExceptionError("Could not set selection boxes for upload", e);
                return false;
            }

            // upload the claims the files
            try
            {
                // Every file in the upload folder is tried, whatever its extension, in the order
                // GetFiles returns them.
                int nFileNumber = 0;
                DirectoryInfo di = new DirectoryInfo(webScript.sUploadDirectory);
                FileInfo[] rgFiles = di.GetFiles("*.*");

                // loop through files one by one and attempt to upload
                foreach (FileInfo fileInfo in rgFiles)
                {
                    // get individual file name
                    string sPath = fileInfo.FullName;
                    WriteActivityFile("Attempting to upload file '" + sPath + "'");
                    WriteCaptureFile("Attempting to upload file '" + sPath + "'", 0);
                    Thread.Sleep(1000);

                    // create a stand alone autodialog window to handle the upload popup box
                    AutoDialog.AutoFileUpload autoFileUpload = new AutoDialog.AutoFileUpload(this, ieDriver, sPath);

                    // set the claims file in the edit box on the webpage
                    WriteCaptureFile("Setting edit box '" + webScript.sUploadFileEditBox + "' with upload file '" + sPath + "'", 0);

                    ieDriver.ClickAndSetEditBox(webScript.sUploadFileEditBox, sPath);
                    Thread.Sleep(1000);

                    // tell the upload win dialog to handle the file upload 
                    autoFileUpload.WaitForFileUpload(30);
                    Thread.Sleep(1000);

                    // click the send button on the webpage
                    if (sRunMode.Equals("1"))
                    {
                        WriteCaptureFile("Clicking send button '" + webScript.sUploadFileButtonTesting + "' to upload file", 0);
                        ieDriver.ClickButton(webScript.sUploadFileButtonTesting, true);
                    }
                    else
                    {
                        WriteCaptureFile("Clicking send button '" + webScript.sUploadFileButtonProduction + "' to upload file", 0);
                        ieDriver.ClickButton(webScript.sUploadFileButtonProduction, true);
                    }

                    Thread.Sleep(1000);

                    // check for upload success
                    if (ieDriver.CheckPageForMessage(webScript.sUploadSuccessMessage))
                    {
                        WriteActivityFile("File '" + sPath + "' was successfully uploaded");
                        WriteCaptureFile("File '" + sPath + "' was successfully uploaded", 0);
                        nFileNumber++;
                        Thread.Sleep(1000);

                        // delete successfully uploaded file
                        WriteActivityFile("Deleting '" + sPath + "' from Norrimex upload folder");
                        WriteCaptureFile("Deleting '" + sPath + "' from Norrimex upload folder", 0);
                        // The file is deleted before the tracking number is read. If reading the
                        // number throws, the catch ends the loop with the file already gone and no
                        // tracking number recorded.
                        fileInfo.Delete();

                        // get the returned tracking number
                        string sTrackingNumber = ieDriver.GetElementTextById(webScript.sTrackingNumberFieldId);
                        WriteActivityFile("The file tracking number is '" + sTrackingNumber + "'");
                        WriteCaptureFile("The file tracking number is '" + sTrackingNumber + "'", 0);
                        WriteStatusFile(WEB_ECS_TRACKING_NUMBER, sTrackingNumber);
                    }
                    else
                    {
                        // An unconfirmed upload is only noted in the capture log. The loop goes on
                        // to the next file and the method still returns true.
                        WriteCaptureFile("File upload may not have been successful", 0);
                    }
                }

                // success
                return true;
            }
            catch (Exception e)
            {
                // Any exception stops the remaining files, so files after the failing one stay in
                // the folder.
                WriteExceptionError("Could not upload file via post", e);
                return false;
            }
        }

        // loop through and look for any reports and download
        public bool DownloadReportFiles()
        {
            // The download folder is emptied first, so after the run it holds only the files from
            // this session.
            try
            {
                // empty download folder of any existing files
                EmptyFolderOfAllFiles(webScript.sDownloadDirectory);

                // set potential report options for testing or production
                if (sRunMode.Equals("1"))
                {
                    // Testing mode runs one search and does not loop over the file types.
                    // DownloadReportFilesListed still filters the results by alFileTypes.
                    WriteCaptureFile("Downloading Files in Testing Mode", 0);
                    WriteCaptureFile("Setting selection box '" + webScript.sDownloadProviderIdSelectBoxTesting + "' with '" + sSubmitterId, 0);
                    ieDriver.SetDropBoxValueAlternate(webScript.sDownloadProviderIdSelectBoxTesting, sSubmitterId, true);
                    Thread.Sleep(1000);

                    WriteCaptureFile("Setting selection box '" + webScript.sDownloadTransactionTypeSelectBoxTesting + "' with '" + webScript.sDownloadSelection, 0);
                    ieDriver.SetDropBoxValueAlternate(webScript.sDownloadTransactionTypeSelectBoxTesting, webScript.sDownloadSelection, true);
                    Thread.Sleep(1000);

                    WriteCaptureFile("Setting edit box '" + webScript.sDownloadFromDateEditBoxTesting + "' with '" + sDownloadFrom, 0);
                    ieDriver.SetEditBoxValue(webScript.sDownloadFromDateEditBoxTesting, sDownloadFrom);
                    Thread.Sleep(1000);

                    WriteCaptureFile("Setting edit box '" + webScript.sDownloadToDateEditBoxTesting + "' with '" + sDownloadThru, 0);
                    ieDriver.SetEditBoxValue(webScript.sDownloadToDateEditBoxTesting, sDownloadThru);
                    Thread.Sleep(1000);

                    WriteCaptureFile("Clicking button '" + webScript.sDownloadSearchButtonTesting + "' to search for reports", 0);
                    ieDriver.ClickButton(webScript.sDownloadSearchButtonTesting, true);
                    Thread.Sleep(1000);

                    // download the report files
                    DownloadReportFilesListed();
                }
                else
                {
                    // loop through file types and download each
                    foreach (string sFileExtension in alFileTypes)
                    {
                        WriteCaptureFile("Downloading Files in Production Mode", 0);
                        WriteCaptureFile("Setting selection box '" + webScript.sDownloadProviderIdSelectBoxProduction + "' with '" + sSubmitterId, 0);
                        ieDriver.SetDropBoxValueAlternate(webScript.sDownloadProviderIdSelectBoxProduction, sSubmitterId, true);
                        Thread.Sleep(1000);

                        WriteCaptureFile("Setting selection box '" + webScript.sDownloadTransactionTypeSelectBoxProduction + "' with '" + webScript.sDownloadSelection, 0);
                        ieDriver.SetDropBoxValueAlternate(webScript.sDownloadTransactionTypeSelectBoxProduction, webScript.sDownloadSelection, true);
                        Thread.Sleep(1000);

                        WriteCaptureFile("Setting edit box '" + webScript.sDownloadFromDateEditBoxProduction + "' with '" + sDownloadFrom, 0);
                        ieDriver.SetEditBoxValue(webScript.sDownloadFromDateEditBoxProduction, sDownloadFrom);
                        Thread.Sleep(1000);

                        WriteCaptureFile("Setting edit box '" + webScript.sDownloadToDateEditBoxProduction + "' with '" + sDownloadThru, 0);
                        ieDriver.SetEditBoxValue(webScript.sDownloadToDateEditBoxProduction, sDownloadThru);
                        Thread.Sleep(1000);

                        WriteCaptureFile("Clicking button '" + webScript.sDownloadSearchButtonProduction + "' to search for reports", 0);
                        ieDriver.ClickButton(webScript.sDownloadSearchButtonProduction, true);
                        Thread.Sleep(1000);

                        // download the report files
                        DownloadReportFilesListed();
                    }
                }

                // success
                return true;
            }
            catch (Exception e)
            {
                WriteExceptionError("Could not set selection boxes for download", e);
                return false;
            }
        }

        // download each file found in the search results list of files
        public bool DownloadReportFilesListed() 
        {
            // The file name to link map is filled by the driver from the search results, filtered
            // by alFileTypes. A Hashtable keys on file name, so each name is downloaded at most
            // once per call, in no set order.
            try
            {
                // loop through and look for any report files
                int nFilesDownloaded = 0;

                // get a list of associated report link
                Hashtable htDownloadLinkList = new Hashtable();
                ieDriver.GetFileNamesAndLinks(alFileTypes, htDownloadLinkList);
                Thread.Sleep(1000);

                WriteCaptureFile("Begin looping through report file links for downloading", 0);

                // loop through each report file and download it
                foreach (DictionaryEntry de in htDownloadLinkList)
                {
                    string sDownloadFileName = de.Key.ToString();
                    string sDownloadFileLink = de.Value.ToString();
                    WriteActivityFile("Attempting to download report file '" + sDownloadFileName + "'");
                    WriteCaptureFile("Attempting to download report file '" + sDownloadFileName + "'", 0);

                    // set the file to download by clicking on the link
                    ieDriver.ClickLink(sDownloadFileLink, false);
                    // The link is clicked without waiting for the page to load, and a five second
                    // pause lets the download prompt appear before the dialog helper is created.
                    Thread.Sleep(5000);

                    // create a stand alone autodialog window to handle the download popup box
                    AutoDialog.AutoFileDownload autoFileDownload = new AutoDialog.AutoFileDownload(this, webScript.sDownloadDirectory, sDownloadFileName);

                    // check that the downloaded file exists
                    if (autoFileDownload.FileDownloaded())
                    {
                        WriteActivityFile("ECS report file '" + sDownloadFileName + "' downloaded");
                        nFilesDownloaded++;
                        WriteCaptureFile("" + nFilesDownloaded + " Files have now been downloaded", 0);
                        Thread.Sleep(2000);
                    }
                }
            }
            catch (Exception e)
            {
                WriteExceptionError("Cannot complete file download", e);
                return false;
            }

            // return success
            return true;
        }

        // logout from the website
        public bool LogoutFromWebsite()
        {
            // The logout script is appended to the home url, so the call runs it in the context of
            // the site's home address.
            string sJavaScript = webScript.sHomeUrl + webScript.sLogoutJavaScript;

            try
            {
                WriteActivityFile("Logout from Medicaid MA website");
                WriteCaptureFile("Execute JavaScript '" + sJavaScript + "' to logout from website", 0);
                // The call does not wait for the page to load, and the three second pause gives
                // the site time to end the session before the agent quits.
                ieDriver.ExecuteJavaScript(sJavaScript, false);
                Thread.Sleep(3000);

                // success
                return true;
            }
            catch (Exception e)
            {
                WriteExceptionError("Executing JavaScript '" + sJavaScript + "' to logout from website", e);
                return false;
            }
        }
    }
}
