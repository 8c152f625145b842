/*
 * Loads a set of text settings for a web workflow from one fixed XML file, replacing built-in
 * defaults held in public string fields. InitializeWebScript checks that the file exists, walks it
 * node by node, and hands each non-empty start tag to ProcessXmlElement. ProcessXmlElement matches
 * the tag name against the element-name constants and copies the element's text into the paired
 * field. Fields whose element is absent, empty or misnamed keep their defaults. Nothing loads the
 * file on construction, so the fields hold only defaults until InitializeWebScript runs.
 */
using System.Xml;

namespace WebEcs
{
    /// <summary>
    /// Each instance holds its own copy of every setting. The fields are public and writable, so
    /// callers can read or overwrite them at any time, and a later InitializeWebScript call
    /// replaces any field whose element is present in the file.
    /// </summary>
    public class WebScript
    {
        /// <summary>
        /// This is the only path InitializeWebScript reads, and it is absolute and fixed at compile
        /// time. Reading a different file means changing this constant or passing a reader of one's
        /// own to the public ProcessXmlElement.
        /// </summary>
        private const string MEDICAID_MA_SCRIPT_FILE = @"c:\norrimex\ecs\MedicaidMa\MedicaidMaScript.ccs";

        #region XmlNodes

        /// <summary>
        /// Each constant is the exact element name that feeds one field, 54 names for 54 fields.
        /// The == checks are ordinal and case-sensitive and compare against the reader's qualified
        /// Name. So &lt;scriptversion&gt;, or a prefixed &lt;x:ScriptVersion&gt;, matches nothing
        /// and sVersion keeps its default.
        /// </summary>
        private const string SCRIPT_VERSION = "ScriptVersion";
        private const string UPLOAD_DIRECTORY = "UploadDirectory";
        private const string DOWNLOAD_DIRECTORY = "DownloadDirectory";
        private const string HOME_URL = "HomeUrl";
        private const string LOGIN_URL_TESTING = "LoginUrlTesting";
        private const string LOGIN_URL_PRODUCTION = "LoginUrlProduction";
        private const string DOMAIN = "Domain";
        private const string HOST_TESTING = "HostTesting";
        private const string HOST_PRODUCTION = "HostProduction";
        private const string LOGIN_FORM_NAME = "LoginFormName";
        private const string LOGIN_NAME_EDITBOX = "LoginNameEditBox";
        private const string PASSWORD_EDITBOX = "PasswordEditBox";
        private const string SUBMIT_BUTTON = "SubmitButton";
        private const string PASSWORD_EXPIRED_MESSAGE = "PasswordExpiredMessage";
        private const string CURRENT_PASSWORD_EDITBOX = "CurrentPasswordEditBox";
        private const string NEW_PASSWORD_EDITBOX = "NewPasswordEditBox";
        private const string CONFIRM_NEW_PASSWORD_EDITBOX = "ConfirmNewPasswordEditBox";
        private const string PASSWORD_CHANGE_SUCCESS_MESSAGE = "PasswordChangeSuccessMessage";
        private const string SUBMIT_NEW_PASSWORD_BUTTON = "SubmitNewPasswordButton";
        private const string LOGIN_FAILED_MESSAGE = "LoginFailedMessage";
        private const string USERNAME_REQUIRED_MESSAGE = "UsernameRequiredMessage";
        private const string PASSWORD_REQUIRED_MESSAGE = "PasswordRequiredMessage";
        private const string HOME_PAGE_TITLE = "HomePageTitle";
        private const string MANAGE_CLAIMS_PAYMENTS_LINK = "ManageClaimsPaymentsLink";
        private const string BATCH_PROCESS_CLAIMS_LINK = "BatchProcessClaimsLink";
        private const string UPLOAD_BATCH_FILES_LINK = "UploadBatchFilesLink";
        private const string DOWNLOAD_RESPONSES_LINK = "DownloadResponsesLink";
        private const string UPLOAD_PAGE_URL_TESTING = "UploadPageUrlTesting";
        private const string UPLOAD_PAGE_URL_PRODUCTION = "UploadPageUrlProduction";
        private const string UPLOAD_PAGE_TITLE = "UploadPageTitle";
        private const string UPLOAD_PROVIDER_ID_SELECT_BOX = "UploadProviderIdSelectBox";
        private const string UPLOAD_TRANSACTION_TYPE_SELECT_BOX = "UploadTransactionTypeSelectBox";
        private const string UPLOAD_FILE_EDITBOX = "UploadFileEditBox";
        private const string UPLOAD_FILE_BUTTON_TESTING = "UploadFileButtonTesting";
        private const string UPLOAD_FILE_BUTTON_PRODUCTION = "UploadFileButtonProduction";
        private const string UPLOAD_SELECTION_TESTING = "UploadSelectionTesting";
        private const string UPLOAD_SELECTION_PRODUCTION = "UploadSelectionProduction";
        private const string UPLOAD_SUCCESS_MESSAGE = "UploadSuccessMessage";
        private const string TRACKING_NUMBER_FIELD_ID = "TrackingNumberFieldId";
        private const string DOWNLOAD_PAGE_URL_TESTING = "DownloadPageUrlTesting";
        private const string DOWNLOAD_PAGE_URL_PRODUCTION = "DownloadPageUrlProduction";
        private const string DOWNLOAD_PAGE_TITLE = "DownloadPageTitle";
        private const string DOWNLOAD_PROVIDER_ID_SELECT_BOX_TESTING = "DownloadProviderIdSelectBoxTesting";
        /// <summary>
        /// Unlike its testing partner, this element name has no Id in it.
        /// </summary>
        private const string DOWNLOAD_PROVIDER_ID_SELECT_BOX_PRODUCTION = "DownloadProviderSelectBoxProduction";
        private const string DOWNLOAD_TRANSACTION_TYPE_SELECT_BOX_TESTING = "DownloadTransactionTypeSelectBoxTesting";
        private const string DOWNLOAD_TRANSACTION_TYPE_SELECT_BOX_PRODUCTION = "DownloadTransactionTypeSelectBoxProduction";
        private const string DOWNLOAD_FROM_DATE_EDIT_BOX_TESTING = "DownloadFromDateEditBoxTesting";
        private const string DOWNLOAD_FROM_DATE_EDIT_BOX_PRODUCTION = "DownloadFromDateEditBoxProduction";
        private const string DOWNLOAD_TO_DATE_EDIT_BOX_TESTING = "DownloadToDateEditBoxTesting";
        private const string DOWNLOAD_TO_DATE_EDIT_BOX_PRODUCTION = "DownloadToDateEditBoxProduction";
        private const string DOWNLOAD_SEARCH_BUTTON_TESTING = "DownloadSearchButtonTesting";
        private const string DOWNLOAD_SEARCH_BUTTON_PRODUCTION = "DownloadSearchButtonProduction";
        private const string DOWNLOAD_SELECTION = "DownloadSelection";
        private const string LOGOUT_JAVASCRIPT = "LogoutJavaScript";

        #endregion

        #region Fields

        /// <summary>
        /// sVersion is kept as text and is never parsed or compared here, so a value like "2.1" or
        /// "abc" is stored unchanged.
        /// </summary>
        public string sVersion = "0";
        /// <summary>
        /// Both directory defaults end in a backslash. A value read from the file is stored exactly
        /// as written, so a missing trailing separator is not added.
        /// </summary>
        public string sUploadDirectory = @"c:\norrimex\ecs\MedicaidMa\Upload\";
        public string sDownloadDirectory = @"c:\norrimex\ecs\MedicaidMa\Download\";
        public string sHomeUrl = "https://newmmis-portal.ehs.state.ma.us/";
        public string sLoginUrlTesting = "https://mmis-portal-tptest.ehs.state.ma.us/EHSProviderPortal/appmanager/provider/desktop?_nfpb=true&_pageLabel=PortalFramework_portal_page_18_page_19";
        public string sLoginUrlProduction = "https://newmmis-portal.ehs.state.ma.us/EHSProviderPortal/appmanager/provider/desktop?_nfpb=true&_pageLabel=PortalFramework_portal_page_18_page_19";
        public string sDomain = "state.ma.us";
        /// <summary>
        /// The host defaults hold only the leading labels of each host name, and the domain suffix
        /// sits in sDomain. The URL fields above carry full host names of their own, so changing a
        /// host or the domain from the file does not update them.
        /// </summary>
        public string sHostTesting = "mmis-portal-tptest.ehs";
        public string sHostProduction = "newmmis-portal.ehs";
        public string sLoginFormName = "loginForm";
        /// <summary>
        /// The control defaults are colon-separated identifier paths, as in
        /// loginForm:loginPanel:username. An override replaces the whole path, so the file must
        /// give every segment.
        /// </summary>
        public string sLoginNameEditBox = "loginForm:loginPanel:username";
        public string sPasswordEditBox = "loginForm:loginPanel:password";
        public string sSubmitButton = "loginForm:providerLogin_1_id3:submitButton";
        public string sPasswordExpiredMessage = "Provider Change Password";
        public string sCurrentPasswordEditBox = "changePasswordForm:changePasswordPanel:currentPassword";
        public string sNewPasswordEditBox = "changePasswordForm:changePasswordPanel:newPassword";
        public string sConfirmNewPasswordEditBox = "changePasswordForm:changePasswordPanel:confirmedNewPassword";
        public string sPasswordChangeSuccessMessage = "Password has been successfully changed";
        public string sSubmitNewPasswordButton = "changePasswordForm:providerLogin_1_id2:submitButton";
        public string sLoginFailedMessage = "Login Failed. Please try again.";
        public string sUsernameRequiredMessage = "Username is required. Please enter Username.";
        public string sPasswordRequiredMessage = "Password is required. Please enter Password.";
        /// <summary>
        /// Several fields share this default sentence, including the upload and download page
        /// titles. Each is still read from its own element and can be changed alone.
        /// </summary>
        public string sHomePageTitle = "MassHealth Provider Online Service Center";
        public string sManageClaimsPaymentsLink = "Manage Claims and Payments";
        public string sBatchProcessClaimsLink = "Batch Process Claims";
        public string sUploadBatchFilesLink = "Upload Batch Files";
        public string sDownloadResponsesLink = "Download Responses";
        public string sUploadPageUrlTesting = "https://mmis-portal-tptest.ehs.state.ma.us/EHSProviderPortal/appmanager/provider/desktop?_nfpb=true&_pageLabel=PortalFramework_portal_page_292";
        public string sUploadPageUrlProduction = "https://newmmis-portal.ehs.state.ma.us/EHSProviderPortal/appmanager/provider/desktop?_nfpb=true&_pageLabel=PortalFramework_portal_page_292";
        public string sUploadPageTitle = "MassHealth Provider Online Service Center";
        public string sUploadProviderIdSelectBox = "uploadBatchFiles:uploadBatchFilesPanel:providerID";
        public string sUploadTransactionTypeSelectBox = "uploadBatchFiles:uploadBatchFilesPanel:transactionType";
        public string sUploadFileEditBox = "uploadBatchFiles:uploadBatchFilesPanel:File";
        /// <summary>
        /// The testing and production button defaults differ only in their middle segment, while
        /// most testing/production pairs below start out identical. Each member of a pair has its
        /// own element, so overriding one leaves its partner at the default.
        /// </summary>
        public string sUploadFileButtonTesting = "uploadBatchFiles:uploadBatchFiles_4_i_d11:uploadBatchFiles_4_id13";
        public string sUploadFileButtonProduction = "uploadBatchFiles:uploadBatchFiles_4_id11:uploadBatchFiles_4_id13";
        /// <summary>
        /// Both upload selection fields start with the same text. They diverge only when the file
        /// sets one of UploadSelectionTesting or UploadSelectionProduction.
        /// </summary>
        public string sUploadSelectionTesting = "837 Health Care Claim - Production";
        public string sUploadSelectionProduction = "837 Health Care Claim - Production";
        public string sUploadSuccessMessage = "Your file was successfully received.";
        public string sTrackingNumberFieldId = "uploadBatchFilesConfirmation:uploadBatchFiles_4_id0:uploadBatchFiles_4_id12";
        public string sDownloadPageUrlTesting = "https://mmis-portal-tptest.ehs.state.ma.us/EHSProviderPortal/appmanager/provider/desktop?_nfpb=true&_pageLabel=PortalFramework_portal_page_293";
        public string sDownloadPageUrlProduction = "https://newmmis-portal.ehs.state.ma.us/EHSProviderPortal/appmanager/provider/desktop?_nfpb=true&_pageLabel=PortalFramework_portal_page_293";
        public string sDownloadPageTitle = "MassHealth Provider Online Service Center";
        public string sDownloadProviderIdSelectBoxTesting = "downloadBatchResponsesSearch:downloadResponses_4_id1:providerID";
        public string sDownloadProviderIdSelectBoxProduction = "downloadBatchResponsesSearch:downloadResponses_4_id1:providerID";
        public string sDownloadTransactionTypeSelectBoxTesting = "downloadBatchResponsesSearch:downloadResponses_4_id1:transactionType";
        public string sDownloadTransactionTypeSelectBoxProduction = "downloadBatchResponsesSearch:downloadResponses_4_id1:transactionType";
        public string sDownloadFromDateEditBoxTesting = "downloadBatchResponsesSearch:downloadResponses_4_id1:fromDate";
        public string sDownloadFromDateEditBoxProduction = "downloadBatchResponsesSearch:downloadResponses_4_id1:fromDate";
        public string sDownloadToDateEditBoxTesting = "downloadBatchResponsesSearch:downloadResponses_4_id1:toDate";
        public string sDownloadToDateEditBoxProduction = "downloadBatchResponsesSearch:downloadResponses_4_id1:toDate";
        public string sDownloadSearchButtonTesting = "downloadBatchResponsesSearch:downloadResponses_4_id1:search_Button";
        public string sDownloadSearchButtonProduction = "downloadBatchResponsesSearch:downloadResponses_4_id1:search_Button";
        /// <summary>
        /// This setting has no testing/production partner, like the directory, domain, home URL and
        /// logout settings.
        /// </summary>
        public string sDownloadSelection = "Acknowledgement";
        /// <summary>
        /// The logout default is a relative path with no leading slash. A file value is stored as
        /// read, with no slash added or removed.
        /// </summary>
        public string sLogoutJavaScript = "EHSProviderPortal/jsp/logout.jsp";

        #endregion

        /// <summary>
        /// Merges the script file into the current field values and may be called more than once.
        /// Each call re-reads the file and overwrites only the fields whose elements appear, so a
        /// field set by hand survives unless the file names it. Errors from opening or parsing,
        /// such as an XmlException for malformed markup, are not caught and reach the caller.
        /// </summary>
        public void InitializeWebScript()
        {
            // A missing file is not an error, and neither is one File.Exists cannot see for lack
            // of permission. In either case the method returns and every field keeps its current
            // value.
            if (System.IO.File.Exists(MEDICAID_MA_SCRIPT_FILE))
            {
                // The using block closes the reader, and so releases the file, when reading ends or
                // malformed XML throws.
                using (XmlTextReader xtrReader = new XmlTextReader(MEDICAID_MA_SCRIPT_FILE))
                {
                    // With no resolver, the reader does not fetch external resources the document
                    // names, such as an external DTD.
                    xtrReader.XmlResolver = null;
                    // This lone Read consumes the document's first node, the XML declaration when
                    // there is one, and the loop's own Read starts after it. Without a
                    // declaration, a recognized element standing as the root would be consumed
                    // here and never processed.
                    xtrReader.Read();
                    // Read returns false at the end of the document, which ends the loop. Elements
                    // are handled in document order, so the later of two same-named elements wins:
                    // <Domain>a</Domain> then <Domain>b</Domain> leaves sDomain as "b". If the
                    // markup breaks partway, fields assigned before the error keep their new
                    // values.
                    while (xtrReader.Read())
                    {
                        // IsStartElement skips whitespace, comments and processing instructions, so
                        // only element start tags reach the name checks. An empty element such as
                        // <HomeUrl/> has no content to read and is passed over, keeping its default.
                        if (xtrReader.IsStartElement() && !xtrReader.IsEmptyElement)
                        {
                            // When no name matches, the reader is left on the start tag, and the
                            // next Read steps into that element's children. Depth is therefore
                            // never checked: a recognized element is read wherever it sits,
                            // directly under the root or inside any wrapper element.
                            ProcessXmlElement(xtrReader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects the reader on the start tag of a non-empty element, the filter
        /// InitializeWebScript applies. On an empty element the first Read would step past it to
        /// whatever node follows. A match leaves the reader on the element's end tag; no match
        /// leaves it unmoved.
        /// </summary>
        public void ProcessXmlElement(XmlTextReader xtrReader)
        {
            // Every branch follows the same two steps. Read moves from the start tag onto the
            // element's content, and ReadString then collects that text and stops at the end tag.
            // After those steps Name no longer matches any of the later constants, so the
            // remaining checks fall through. For an element written as
            // <ScriptVersion>3</ScriptVersion>, sVersion becomes "3". An element with no text, as
            // <ScriptVersion></ScriptVersion>, sets its field to the empty string rather than
            // leaving the default.
            if (xtrReader.Name == SCRIPT_VERSION)
            {
                xtrReader.Read();
                // Surrounding whitespace is kept, so <ScriptVersion> 3 </ScriptVersion> yields " 3
                // ". An element whose text is spread over lines keeps its line breaks and
                // indentation as part of the value.
                this.sVersion = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_DIRECTORY)
            {
                xtrReader.Read();
                this.sUploadDirectory = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_DIRECTORY)
            {
                xtrReader.Read();
                this.sDownloadDirectory = xtrReader.ReadString();
            }
            if (xtrReader.Name == HOME_URL)
            {
                xtrReader.Read();
                // HomeUrl has one form only, and nothing here checks that the text is a
                // well-formed URL.
                this.sHomeUrl = xtrReader.ReadString();
            }
            if (xtrReader.Name == LOGIN_URL_TESTING)
            {
                xtrReader.Read();
                // Markup is decoded before the value is stored. A query string must be written
                // with &amp; for each &, and ReadString returns the plain &. An unescaped & makes
                // the document malformed, and loading stops with an exception.
                this.sLoginUrlTesting = xtrReader.ReadString();
            }
            if (xtrReader.Name == LOGIN_URL_PRODUCTION)
            {
                xtrReader.Read();
                this.sLoginUrlProduction = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOMAIN)
            {
                xtrReader.Read();
                this.sDomain = xtrReader.ReadString();
            }
            if (xtrReader.Name == HOST_TESTING)
            {
                xtrReader.Read();
                this.sHostTesting = xtrReader.ReadString();
            }
            if (xtrReader.Name == HOST_PRODUCTION)
            {
                xtrReader.Read();
                this.sHostProduction = xtrReader.ReadString();
            }
            if (xtrReader.Name == LOGIN_FORM_NAME)
            {
                xtrReader.Read();
                this.sLoginFormName = xtrReader.ReadString();
            }
            if (xtrReader.Name == LOGIN_NAME_EDITBOX)
            {
                xtrReader.Read();
                this.sLoginNameEditBox = xtrReader.ReadString();
            }
            if (xtrReader.Name == PASSWORD_EDITBOX)
            {
                xtrReader.Read();
                // Only the identifier of the password control is configured. No user name or
                // password value is read from this file.
                this.sPasswordEditBox = xtrReader.ReadString();
            }
            if (xtrReader.Name == SUBMIT_BUTTON)
            {
                xtrReader.Read();
                this.sSubmitButton = xtrReader.ReadString();
            }
            if (xtrReader.Name == PASSWORD_EXPIRED_MESSAGE)
            {
                xtrReader.Read();
                // This and the other message elements each replace their whole default sentence
                // with the file's text. No trimming, case change or pattern handling is applied.
                this.sPasswordExpiredMessage = xtrReader.ReadString();
            }
            if (xtrReader.Name == CURRENT_PASSWORD_EDITBOX)
            {
                xtrReader.Read();
                this.sCurrentPasswordEditBox = xtrReader.ReadString();
            }
            if (xtrReader.Name == NEW_PASSWORD_EDITBOX)
            {
                xtrReader.Read();
                this.sNewPasswordEditBox = xtrReader.ReadString();
            }
            if (xtrReader.Name == CONFIRM_NEW_PASSWORD_EDITBOX)
            {
                xtrReader.Read();
                this.sConfirmNewPasswordEditBox = xtrReader.ReadString();
            }
            if (xtrReader.Name == PASSWORD_CHANGE_SUCCESS_MESSAGE)
            {
                xtrReader.Read();
                this.sPasswordChangeSuccessMessage = xtrReader.ReadString();
            }
            if (xtrReader.Name == SUBMIT_NEW_PASSWORD_BUTTON)
            {
                xtrReader.Read();
                // The three change-password controls and this button are four separate
                // identifiers, each read from its own element, so the file can update them one at
                // a time.
                this.sSubmitNewPasswordButton = xtrReader.ReadString();
            }
            if (xtrReader.Name == LOGIN_FAILED_MESSAGE)
            {
                xtrReader.Read();
                this.sLoginFailedMessage = xtrReader.ReadString();
            }
            if (xtrReader.Name == USERNAME_REQUIRED_MESSAGE)
            {
                xtrReader.Read();
                this.sUsernameRequiredMessage = xtrReader.ReadString();
            }
            if (xtrReader.Name == PASSWORD_REQUIRED_MESSAGE)
            {
                xtrReader.Read();
                this.sPasswordRequiredMessage = xtrReader.ReadString();
            }
            if (xtrReader.Name == HOME_PAGE_TITLE)
            {
                xtrReader.Read();
                this.sHomePageTitle = xtrReader.ReadString();
            }
            if (xtrReader.Name == MANAGE_CLAIMS_PAYMENTS_LINK)
            {
                xtrReader.Read();
                this.sManageClaimsPaymentsLink = xtrReader.ReadString();
            }
            if (xtrReader.Name == BATCH_PROCESS_CLAIMS_LINK)
            {
                xtrReader.Read();
                this.sBatchProcessClaimsLink = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_BATCH_FILES_LINK)
            {
                xtrReader.Read();
                this.sUploadBatchFilesLink = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_RESPONSES_LINK)
            {
                xtrReader.Read();
                this.sDownloadResponsesLink = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_PAGE_URL_TESTING)
            {
                xtrReader.Read();
                this.sUploadPageUrlTesting = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_PAGE_URL_PRODUCTION)
            {
                xtrReader.Read();
                this.sUploadPageUrlProduction = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_PAGE_TITLE)
            {
                xtrReader.Read();
                this.sUploadPageTitle = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_PROVIDER_ID_SELECT_BOX)
            {
                xtrReader.Read();
                this.sUploadProviderIdSelectBox = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_TRANSACTION_TYPE_SELECT_BOX)
            {
                xtrReader.Read();
                this.sUploadTransactionTypeSelectBox = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_SELECTION_TESTING)
            {
                xtrReader.Read();
                // These two selection checks come before UploadFileEditBox, unlike the field order
                // above. Each branch tests only its own name, so the order of checks has no effect
                // on the result.
                this.sUploadSelectionTesting = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_SELECTION_PRODUCTION)
            {
                xtrReader.Read();
                this.sUploadSelectionProduction = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_FILE_EDITBOX)
            {
                xtrReader.Read();
                this.sUploadFileEditBox = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_FILE_BUTTON_TESTING)
            {
                xtrReader.Read();
                this.sUploadFileButtonTesting = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_FILE_BUTTON_PRODUCTION)
            {
                xtrReader.Read();
                this.sUploadFileButtonProduction = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_SUCCESS_MESSAGE)
            {
                xtrReader.Read();
                this.sUploadSuccessMessage = xtrReader.ReadString();
            }
            if (xtrReader.Name == TRACKING_NUMBER_FIELD_ID)
            {
                xtrReader.Read();
                this.sTrackingNumberFieldId = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_PAGE_URL_TESTING)
            {
                xtrReader.Read();
                this.sDownloadPageUrlTesting = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_PAGE_URL_PRODUCTION)
            {
                xtrReader.Read();
                this.sDownloadPageUrlProduction = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_PAGE_TITLE)
            {
                xtrReader.Read();
                this.sDownloadPageTitle = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_PROVIDER_ID_SELECT_BOX_TESTING)
            {
                xtrReader.Read();
                this.sDownloadProviderIdSelectBoxTesting = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_PROVIDER_ID_SELECT_BOX_PRODUCTION)
            {
                xtrReader.Read();
                // Only an element spelled DownloadProviderSelectBoxProduction reaches this branch.
                // An element named DownloadProviderIdSelectBoxProduction matches no branch, so the
                // caller's loop walks its children and this field keeps its default.
                this.sDownloadProviderIdSelectBoxProduction = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_TRANSACTION_TYPE_SELECT_BOX_TESTING)
            {
                xtrReader.Read();
                this.sDownloadTransactionTypeSelectBoxTesting = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_TRANSACTION_TYPE_SELECT_BOX_PRODUCTION)
            {
                xtrReader.Read();
                this.sDownloadTransactionTypeSelectBoxProduction = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_FROM_DATE_EDIT_BOX_TESTING)
            {
                xtrReader.Read();
                this.sDownloadFromDateEditBoxTesting = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_FROM_DATE_EDIT_BOX_PRODUCTION)
            {
                xtrReader.Read();
                this.sDownloadFromDateEditBoxProduction = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_TO_DATE_EDIT_BOX_TESTING)
            {
                xtrReader.Read();
                this.sDownloadToDateEditBoxTesting = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_TO_DATE_EDIT_BOX_PRODUCTION)
            {
                xtrReader.Read();
                // The from and to date fields hold control identifiers only. No date values are
                // read from the file.
                this.sDownloadToDateEditBoxProduction = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_SEARCH_BUTTON_TESTING)
            {
                xtrReader.Read();
                this.sDownloadSearchButtonTesting = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_SEARCH_BUTTON_PRODUCTION)
            {
                xtrReader.Read();
                this.sDownloadSearchButtonProduction = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_SELECTION)
            {
                xtrReader.Read();
                this.sDownloadSelection = xtrReader.ReadString();
            }
            if (xtrReader.Name == LOGOUT_JAVASCRIPT)
            {
                xtrReader.Read();
                // This is the last of 54 checks that all run for every start tag passed in,
                // whether or not an earlier one matched. The logout text is stored as read.
                this.sLogoutJavaScript = xtrReader.ReadString();
            }
        }
    }
}
