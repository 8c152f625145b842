using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace WebEcs
{
    /// <summary>
    /// Base of the web ecs programs: the startup script that PelreTo writes, the activity, capture,
    /// error and status files that it reads back, the registry settings Internet Explorer needs,
    /// the checks of IE's own error pages, and the end of a run.
    /// </summary>
    public class WebEcsBase
    {
        /// <summary>
        /// The startup script and the logs sit in the folder of the web script's settings file.
        /// </summary>
        private const string STARTUP_SCRIPT_FILE = @"c:\norrimex\ecs\MedicaidMa\MedicaidMaStartup.ccs";
        private const string ACTIVITY_FILE = @"c:\norrimex\ecs\MedicaidMa\MedicaidMaActivity.log";
        private const string CAPTURE_FILE = @"c:\norrimex\ecs\MedicaidMa\MedicaidMaCapture.xml";
        private const string ERROR_FILE = @"c:\norrimex\ecs\MedicaidMa\MedicaidMaError.log";
        private const string STATUS_FILE = @"c:\norrimex\ecs\MedicaidMa\MedicaidMaStatus.log";
        /// <summary>
        /// PelreTo writes this file to ask the running ecs to stop.
        /// </summary>
        public const string ABORT_FILE = @"c:\norrimex\ecs\MedicaidMa\MedicaidMaAbort.ccs";

        // keys of the status file
        public const string WEB_ECS_TRACKING_NUMBER = "WEB_ECS_TRACKING_NUMBER";
        public const string WEB_ECS_PASSWORD_CHANGE = "WEB_ECS_PASSWORD_CHANGE";

        // titles of Internet Explorer's own pages
        private const string IE7_CERTIFICATE_ERROR_TITLE = "Certificate Error: Navigation Blocked";
        private const string IE7_CERTIFICATE_OVERRIDE_LINK = "Continue to this website (not recommended).";
        private const string IE_URL_NOT_RETRIEVED_TITLE = "Internet Explorer cannot display the webpage";

        #region StartupScriptNodes

        private const string TRANSMIT_MODE = "TransmitMode";
        private const string RUN_MODE = "RunMode";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";
        private const string NEW_PASSWORD = "NewPassword";
        private const string SUBMITTER_ID = "SubmitterId";
        private const string DOWNLOAD_FROM = "DownloadFrom";
        private const string DOWNLOAD_THRU = "DownloadThru";
        private const string FILE_TYPE = "FileType";
        private const string VIEW_MODE = "ViewMode";
        private const string WEB_BROWSER = "WebBrowser";

        #endregion

        /// <summary>
        /// Startup script values. Transmit mode "0" uploads and downloads, "1" uploads, "2" and "4"
        /// download; run mode "1" is the testing site.
        /// </summary>
        public string sTransmitMode = "";
        public string sRunMode = "";
        public string sUsername = "";
        public string sPassword = "";
        public string sNewPassword = "";
        public string sSubmitterId = "";
        public string sDownloadFrom = "";
        public string sDownloadThru = "";
        public ArrayList alFileTypes = new ArrayList();
        private bool bViewMode = false;
        private bool bWebBrowser = false;

        /// <summary>
        /// Titles and captions of IE's dialogs, which differ between Windows versions.
        /// </summary>
        public string sFileUploadDialogTitle;
        public string sFileDownloadDialogTitle;
        public string sSaveAsDialogTitle;
        public string sIePopUpDialogTitle;
        public string sOpenButtonCaption;
        public string sSaveButtonCaption;
        public string sOkButtonCaption;

        /// <summary>
        /// The capture log, opened for the whole run; the drivers write the pages they load into it.
        /// </summary>
        public XmlTextWriter XmlCaptureWriter;
        private readonly object fileLock = new object();

        public WebEcsBase()
        {
            XmlCaptureWriter = new XmlTextWriter(CAPTURE_FILE, Encoding.UTF8);
            XmlCaptureWriter.Formatting = Formatting.Indented;
            XmlCaptureWriter.WriteStartDocument();
            XmlCaptureWriter.WriteStartElement("Capture");
        }

        // load the values PelreTo wrote into the startup script
        public void LoadStartupScript()
        {
            if (File.Exists(STARTUP_SCRIPT_FILE))
            {
                using (XmlTextReader xtrReader = new XmlTextReader(STARTUP_SCRIPT_FILE))
                {
                    xtrReader.XmlResolver = null;
                    xtrReader.Read();
                    while (xtrReader.Read())
                    {
                        // an empty element has no text to read and keeps its value
                        if (xtrReader.IsStartElement() && !xtrReader.IsEmptyElement)
                        {
                            ProcessStartupScriptElement(xtrReader);
                        }
                    }
                }
            }
        }

        // copy the text of a recognised element into its value; other elements are passed over
        private void ProcessStartupScriptElement(XmlTextReader xtrReader)
        {
            switch (xtrReader.Name)
            {
                case TRANSMIT_MODE: sTransmitMode = ReadElementText(xtrReader); break;
                case RUN_MODE: sRunMode = ReadElementText(xtrReader); break;
                case USERNAME: sUsername = ReadElementText(xtrReader); break;
                case PASSWORD: sPassword = ReadElementText(xtrReader); break;
                case NEW_PASSWORD: sNewPassword = ReadElementText(xtrReader); break;
                case SUBMITTER_ID: sSubmitterId = ReadElementText(xtrReader); break;
                case DOWNLOAD_FROM: sDownloadFrom = ReadElementText(xtrReader); break;
                case DOWNLOAD_THRU: sDownloadThru = ReadElementText(xtrReader); break;
                case FILE_TYPE: alFileTypes.Add(ReadElementText(xtrReader)); break;
                case VIEW_MODE: bViewMode = ReadElementText(xtrReader).Equals("1"); break;
                case WEB_BROWSER: bWebBrowser = ReadElementText(xtrReader).Equals("1"); break;
            }
        }

        private string ReadElementText(XmlTextReader xtrReader)
        {
            xtrReader.Read();
            return xtrReader.ReadString();
        }

        public bool CheckIfUsingViewMode()
        {
            return bViewMode;
        }

        public bool CheckIfUsingWebBrowser()
        {
            return bWebBrowser;
        }

        // a time-stamped line per entry
        public void WriteActivityFile(string sMessage)
        {
            AppendLine(ACTIVITY_FILE, DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + " " + sMessage);
        }

        public void WriteCaptureFile(string sMessage, int iLevel)
        {
            lock (XmlCaptureWriter)
            {
                if (XmlCaptureWriter.WriteState != WriteState.Closed)
                {
                    XmlCaptureWriter.WriteStartElement("Entry");
                    XmlCaptureWriter.WriteAttributeString("Time", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));
                    XmlCaptureWriter.WriteAttributeString("Level", iLevel.ToString());
                    XmlCaptureWriter.WriteString(sMessage);
                    XmlCaptureWriter.WriteEndElement();
                    XmlCaptureWriter.Flush();
                }
            }
        }

        public void WriteErrorFile(string sMessage, int iLevel)
        {
            AppendLine(ERROR_FILE, iLevel + " " + sMessage);
        }

        public void WriteStatusFile(string sKey, string sValue)
        {
            AppendLine(STATUS_FILE, sKey + "=" + sValue);
        }

        public void WriteExceptionError(string sMessage, Exception e)
        {
            WriteActivityFile(sMessage + ": " + e.Message);
            WriteCaptureFile(sMessage + ": " + e, 0);
            WriteErrorFile(sMessage + ": " + e.Message, 3);
        }

        private void AppendLine(string sPath, string sLine)
        {
            lock (fileLock)
            {
                File.AppendAllText(sPath, sLine + Environment.NewLine);
            }
        }

        public void EmptyFolderOfAllFiles(string sDirectory)
        {
            foreach (string sFile in Directory.GetFiles(sDirectory))
            {
                File.Delete(sFile);
            }
        }

        // titles and captions of IE's dialogs; Windows XP's differ from those of later versions
        public void InitializeOsSpecifics()
        {
            bool bWindowsXp = Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major < 6;
            sFileUploadDialogTitle = bWindowsXp ? "Choose file" : "Choose File to Upload";
            sFileDownloadDialogTitle = "File Download";
            sSaveAsDialogTitle = "Save As";
            sIePopUpDialogTitle = "Message from webpage";
            sOpenButtonCaption = "&Open";
            sSaveButtonCaption = "&Save";
            sOkButtonCaption = "OK";
        }

        // IE saves downloads into this folder
        public void SetDownloadDirectoryInRegistry(string sDirectory)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer");
            key.SetValue("Download Directory", sDirectory);
            key.Close();
        }

        // put the website's host in IE's trusted sites zone
        public void SetWebsiteAsTrustedSiteInRegistry(string sHost, string sDomain)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\Domains\" + sDomain + @"\" + sHost);
            key.SetValue("https", 2, RegistryValueKind.DWord);
            key.Close();
        }

        public void DisableIePopupBlocker()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\New Windows");
            key.SetValue("PopupMgr", 0, RegistryValueKind.DWord);
            key.Close();
        }

        // continue through IE7's certificate error page by its override link
        public void CheckForIe7SecurityCertificateError(IeDriver driver)
        {
            if (driver.GetLocationName().Equals(IE7_CERTIFICATE_ERROR_TITLE))
            {
                WriteCaptureFile("Continuing past the security certificate error page", 0);
                driver.ClickLink(IE7_CERTIFICATE_OVERRIDE_LINK, true);
            }
        }

        // true when IE shows its page for a url that could not be retrieved
        public bool CheckForUrlNotRetrievedError(IeDriver driver, string sUrl)
        {
            if (driver.GetLocationName().Equals(IE_URL_NOT_RETRIEVED_TITLE))
            {
                WriteActivityFile("URL '" + sUrl + "' could not be retrieved");
                WriteCaptureFile("URL '" + sUrl + "' could not be retrieved", 0);
                WriteErrorFile("URL '" + sUrl + "' could not be retrieved", 5);
                return true;
            }
            return false;
        }

        // record the finish, close the capture log and end the process
        public void QuitWebAgent(string sName)
        {
            WriteActivityFile(sName + " Web ECS Finished");
            WriteCaptureFile(sName + " Web ECS Finished", 1);
            lock (XmlCaptureWriter)
            {
                if (XmlCaptureWriter.WriteState != WriteState.Closed)
                {
                    XmlCaptureWriter.WriteEndDocument();
                    XmlCaptureWriter.Close();
                }
            }
            Environment.Exit(0);
        }
    }
}
