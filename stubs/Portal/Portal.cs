// Stand-in for the Medicaid MA provider portal, which can't be had here. It serves, on 127.0.0.1,
// the pages the program's WebScript defaults name; every control id, link text, page title and
// message below is copied from those defaults.
// Usage: MedicaidMaPortal.exe PORT ACCOUNTS_FILE RESPONSES_FOLDER UPLOADS_FOLDER [testing]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

class Account
{
    public string Password;
    public string[] Ids;
    public bool Expired;
}

// Posted fields; a file part keeps its file name in Values and its bytes in Files.
class Form
{
    public Dictionary<string, string> Values = new Dictionary<string, string>();
    public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

    public string Get(string name)
    {
        string value;
        return Values.TryGetValue(name, out value) ? value : "";
    }
}

class Portal
{
    const string Desktop = "/EHSProviderPortal/appmanager/provider/desktop";
    const string LoginLabel = "PortalFramework_portal_page_18_page_19";
    const string UploadLabel = "PortalFramework_portal_page_292";
    const string DownloadLabel = "PortalFramework_portal_page_293";
    const string LoginName = "loginForm:loginPanel:username";
    const string Password = "loginForm:loginPanel:password";
    const string CurrentPassword = "changePasswordForm:changePasswordPanel:currentPassword";
    const string NewPassword = "changePasswordForm:changePasswordPanel:newPassword";
    const string ConfirmPassword = "changePasswordForm:changePasswordPanel:confirmedNewPassword";
    const string UploadProviderId = "uploadBatchFiles:uploadBatchFilesPanel:providerID";
    const string UploadFile = "uploadBatchFiles:uploadBatchFilesPanel:File";
    const string DownloadProviderId = "downloadBatchResponsesSearch:downloadResponses_4_id1:providerID";
    const string FromDate = "downloadBatchResponsesSearch:downloadResponses_4_id1:fromDate";
    const string ToDate = "downloadBatchResponsesSearch:downloadResponses_4_id1:toDate";

    static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
    static Dictionary<string, Account> accounts = new Dictionary<string, Account>();
    // Session id to user name; mustChange holds the sessions that logged in with an expired account.
    static Dictionary<string, string> sessions = new Dictionary<string, string>();
    static HashSet<string> mustChange = new HashSet<string>();
    static string responsesFolder;
    static string uploadsFolder;
    static bool testing;
    static int uploadCount;

    static void Main(string[] args)
    {
        foreach (string line in File.ReadAllLines(args[1]))
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length >= 4 && !words[0].StartsWith("#"))
            {
                accounts[words[0]] = new Account { Password = words[1], Ids = words[2].Split(','), Expired = words[3] == "1" };
            }
        }
        responsesFolder = args[2];
        uploadsFolder = args[3];
        testing = args.Length > 4 && args[4] == "testing";
        Directory.CreateDirectory(uploadsFolder);

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("listening on " + args[0]);
        Console.Out.Flush();
        // One request at a time, until killed.
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            context.Response.Close();
        }
    }

    static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath;
        Cookie cookie = request.Cookies["JSESSIONID"];
        string session = cookie != null && sessions.ContainsKey(cookie.Value) ? cookie.Value : null;
        string label = request.QueryString["_pageLabel"];
        Form form = request.HttpMethod == "POST" ? ReadForm(request) : null;
        string html = null;

        if (path == "/EHSProviderPortal/jsp/logout.jsp")
        {
            sessions.Remove(session ?? "");
            mustChange.Remove(session ?? "");
            html = Page("You have been logged out.<script>alert('You have been logged out of the Provider Online Service Center.');</script>");
        }
        else if (path == Desktop && label == LoginLabel)
        {
            html = form == null ? LoginPage("") : LogIn(context, form);
        }
        else if (session == null && (path == Desktop || path == "/EHSProviderPortal/download"))
        {
            html = LoginPage("");
        }
        else if (path == "/EHSProviderPortal/download")
        {
            // Response files by name only, so no other folder can be reached.
            string name = Path.GetFileName(request.QueryString["file"] ?? "");
            string file = Path.Combine(responsesFolder, name);
            if (name != "" && File.Exists(file))
            {
                context.Response.AppendHeader("Content-Disposition", "attachment; filename=\"" + name + "\"");
                Send(context, 200, "application/octet-stream", File.ReadAllBytes(file));
                return;
            }
        }
        else if (path == Desktop)
        {
            html = DesktopPage(session, label, form);
        }

        Send(context, html == null ? 404 : 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html ?? Page("The page was not found.")));
    }

    static void Send(HttpListenerContext context, int status, string type, byte[] data)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = type;
        context.Response.ContentLength64 = data.Length;
        context.Response.OutputStream.Write(data, 0, data.Length);
    }

    // The logged-in desktop pages; null when the label names none.
    static string DesktopPage(string session, string label, Form form)
    {
        Account account = accounts[sessions[session]];
        switch (label)
        {
            case "home":
                return HomePage("");
            case "manage_claims":
                return Page(Link("batch_claims", "Batch Process Claims"));
            case "batch_claims":
                return Page(BatchLinks());
            case UploadLabel:
                return form == null ? UploadPage(account, "") : Upload(account, form);
            case DownloadLabel:
                return form == null ? DownloadPage(account, "") : Search(account, form);
            case "change_password":
                return form != null && mustChange.Contains(session) ? ChangePassword(session, account, form) : null;
        }
        return null;
    }

    static string LogIn(HttpListenerContext context, Form form)
    {
        Account account;
        if (form.Get(LoginName) == "")
        {
            return LoginPage("Username is required. Please enter Username.");
        }
        if (form.Get(Password) == "")
        {
            return LoginPage("Password is required. Please enter Password.");
        }
        if (!accounts.TryGetValue(form.Get(LoginName), out account) || account.Password != form.Get(Password))
        {
            return LoginPage("Login Failed. Please try again.");
        }
        string session = Guid.NewGuid().ToString("N");
        sessions[session] = form.Get(LoginName);
        context.Response.AppendHeader("Set-Cookie", "JSESSIONID=" + session + "; Path=/");
        if (account.Expired)
        {
            mustChange.Add(session);
            return ChangePasswordPage("");
        }
        return HomePage("");
    }

    static string ChangePassword(string session, Account account, Form form)
    {
        string newPassword = form.Get(NewPassword);
        if (form.Get(CurrentPassword) != account.Password || newPassword == "" || form.Get(ConfirmPassword) != newPassword)
        {
            return ChangePasswordPage("Your password could not be changed. Please try again.");
        }
        account.Password = newPassword;
        account.Expired = false;
        mustChange.Remove(session);
        return HomePage("<p>Password has been successfully changed</p>");
    }

    static string Upload(Account account, Form form)
    {
        byte[] data;
        // Browsers may send the whole client path; keep only the last part.
        string name = form.Get(UploadFile);
        name = name.Substring(name.LastIndexOfAny(new[] { '/', '\\' }) + 1);
        if (!form.Files.TryGetValue(UploadFile, out data) || data.Length == 0 || name == "")
        {
            return UploadPage(account, Error("Please select a file to upload."));
        }
        if (!account.Ids.Contains(form.Get(UploadProviderId)))
        {
            return UploadPage(account, Error("Invalid Provider ID."));
        }
        uploadCount++;
        string tracking = DateTime.Now.ToString("yyyyMMddHHmmss") + uploadCount.ToString("D4");
        File.WriteAllBytes(Path.Combine(uploadsFolder, tracking + "_" + name), data);
        return UploadPage(account, "<p>Your file was successfully received. Tracking number: <span id=\""
            + "uploadBatchFilesConfirmation:uploadBatchFiles_4_id0:uploadBatchFiles_4_id12\">" + tracking + "</span></p>\n");
    }

    static string Search(Account account, Form form)
    {
        DateTime from;
        DateTime to;
        if (!account.Ids.Contains(form.Get(DownloadProviderId)))
        {
            return DownloadPage(account, Error("Invalid Provider ID."));
        }
        if (!ParseDate(form.Get(FromDate), out from) || !ParseDate(form.Get(ToDate), out to))
        {
            return DownloadPage(account, Error("Please enter valid dates."));
        }
        // Response files whose last write date is within from..to, by name.
        string[] names = Directory.GetFiles(responsesFolder)
            .Where(file => File.GetLastWriteTime(file).Date >= from && File.GetLastWriteTime(file).Date <= to)
            .Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal).ToArray();
        if (names.Length == 0)
        {
            return DownloadPage(account, "<p>No files found.</p>\n");
        }
        string rows = "";
        foreach (string name in names)
        {
            rows += "<tr><td><a href=\"/EHSProviderPortal/download?file=" + WebUtility.UrlEncode(name) + "\">"
                + WebUtility.HtmlEncode(name) + "</a></td></tr>\n";
        }
        return DownloadPage(account, "<table id=\"searchResults\">\n" + rows + "</table>\n");
    }

    static bool ParseDate(string text, out DateTime date)
    {
        return DateTime.TryParseExact(text, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
    }

    // Pages.

    static string LoginPage(string message)
    {
        return Page(Error(message) + MakeForm("loginForm", LoginLabel, false, Input("text", LoginName, "")
            + Input("password", Password, "") + Input("submit", "loginForm:providerLogin_1_id3:submitButton", "Log In")));
    }

    static string ChangePasswordPage(string message)
    {
        return Page("<h1>Provider Change Password</h1>\n" + Error(message) + MakeForm("changePasswordForm", "change_password", false,
            Input("password", CurrentPassword, "") + Input("password", NewPassword, "") + Input("password", ConfirmPassword, "")
            + Input("submit", "changePasswordForm:providerLogin_1_id2:submitButton", "Submit")));
    }

    static string HomePage(string message)
    {
        return Page(message + Link("manage_claims", "Manage Claims and Payments"));
    }

    static string BatchLinks()
    {
        return Link(UploadLabel, "Upload Batch Files") + Link(DownloadLabel, "Download Responses");
    }

    static string UploadPage(Account account, string message)
    {
        string button = testing ? "uploadBatchFiles:uploadBatchFiles_4_i_d11:uploadBatchFiles_4_id13"
            : "uploadBatchFiles:uploadBatchFiles_4_id11:uploadBatchFiles_4_id13";
        return Page(BatchLinks() + message + MakeForm("uploadBatchFiles", UploadLabel, true, Select(UploadProviderId, account.Ids)
            + Select("uploadBatchFiles:uploadBatchFilesPanel:transactionType", "837 Health Care Claim - Production", "837 Health Care Claim - Test")
            + Input("file", UploadFile, "") + Input("submit", button, "Send")));
    }

    static string DownloadPage(Account account, string message)
    {
        return Page(BatchLinks() + message + MakeForm("downloadBatchResponsesSearch", DownloadLabel, false,
            Select(DownloadProviderId, account.Ids)
            + Select("downloadBatchResponsesSearch:downloadResponses_4_id1:transactionType", "Acknowledgement", "Remittance Advice")
            + Input("text", FromDate, "") + Input("text", ToDate, "")
            + Input("submit", "downloadBatchResponsesSearch:downloadResponses_4_id1:search_Button", "Search")));
    }

    // HTML helpers. Links and form actions are paths without a host, so any host name works.

    static string Page(string body)
    {
        return "<html><head><title>MassHealth Provider Online Service Center</title></head><body>\n" + body + "</body></html>";
    }

    static string Link(string label, string text)
    {
        return "<a href=\"" + Desktop + "?_nfpb=true&_pageLabel=" + label + "\">" + text + "</a><br>\n";
    }

    static string Error(string message)
    {
        return message == "" ? "" : "<span class=\"error\">" + message + "</span><br>\n";
    }

    static string Input(string type, string id, string value)
    {
        return "<input type=\"" + type + "\" id=\"" + id + "\" name=\"" + id + "\" value=\"" + value + "\"><br>\n";
    }

    // A select whose first option is selected; each option's value is its text.
    static string Select(string id, params string[] options)
    {
        string html = "<select id=\"" + id + "\" name=\"" + id + "\">\n";
        foreach (string option in options)
        {
            string text = WebUtility.HtmlEncode(option);
            html += "<option value=\"" + text + "\"" + (option == options[0] ? " selected" : "") + ">" + text + "</option>\n";
        }
        return html + "</select><br>\n";
    }

    static string MakeForm(string id, string label, bool multipart, string inner)
    {
        return "<form id=\"" + id + "\" name=\"" + id + "\" method=\"post\" action=\"" + Desktop + "?_nfpb=true&_pageLabel=" + label
            + "\"" + (multipart ? " enctype=\"multipart/form-data\"" : "") + ">\n" + inner + "</form>\n";
    }

    // Reads a posted form, urlencoded or multipart/form-data.
    static Form ReadForm(HttpListenerRequest request)
    {
        MemoryStream bytes = new MemoryStream();
        request.InputStream.CopyTo(bytes);
        // Latin-1 maps each byte to one char, so file bytes survive the string splitting.
        string body = Latin1.GetString(bytes.ToArray());
        string type = request.ContentType ?? "";
        Form form = new Form();
        if (!type.StartsWith("multipart/form-data"))
        {
            foreach (string pair in body.Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    form.Values[WebUtility.UrlDecode(pair.Substring(0, equals))] = WebUtility.UrlDecode(pair.Substring(equals + 1));
                }
            }
            return form;
        }
        string boundary = "--" + Regex.Match(type, "boundary=\"?([^\";]+)").Groups[1].Value;
        foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
        {
            // Each part: headers, a blank line, the content, then CRLF before the next boundary.
            int headEnd = part.IndexOf("\r\n\r\n");
            if (headEnd < 0)
            {
                continue;
            }
            string head = part.Substring(0, headEnd);
            string content = part.Substring(headEnd + 4);
            content = content.EndsWith("\r\n") ? content.Substring(0, content.Length - 2) : content;
            string name = Regex.Match(head, "\\bname=\"([^\"]*)\"").Groups[1].Value;
            Match fileName = Regex.Match(head, "filename=\"([^\"]*)\"");
            if (fileName.Success)
            {
                form.Values[name] = Utf8(fileName.Groups[1].Value);
                form.Files[name] = Latin1.GetBytes(content);
            }
            else
            {
                form.Values[name] = Utf8(content);
            }
        }
        return form;
    }

    // Text parts were read as Latin-1; read their bytes again as the UTF-8 they were sent in.
    static string Utf8(string text)
    {
        return Encoding.UTF8.GetString(Latin1.GetBytes(text));
    }
}
