// Stand-in for Internet Explorer and its automation interface (the SHDocVw interop), which can't run
// here. It loads pages over HTTP with cookies, navigating on its own thread as IE does; a submit
// button posts its form (multipart when it holds a file box), a link is followed, a file box's click
// opens the choose-file dialog, an attachment opens the file-download and save-as dialogs, an inline
// alert opens a popup, and a page that can't be retrieved shows IE's cannot-display page. The
// dialogs are windows of the user32 stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using AxSHDocVw;
using HtmlAgilityPack;
using Microsoft.Win32;
using mshtml;
using Win32;

namespace SHDocVw
{
    public enum tagREADYSTATE
    {
        READYSTATE_UNINITIALIZED = 0,
        READYSTATE_LOADING = 1,
        READYSTATE_LOADED = 2,
        READYSTATE_INTERACTIVE = 3,
        READYSTATE_COMPLETE = 4
    }

    public interface IWebBrowser2
    {
        void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
        bool Busy { get; }
        tagREADYSTATE ReadyState { get; }
        object Document { get; }
        string LocationName { get; }
        bool Visible { get; set; }
        int HWND { get; }
        void Quit();
    }

    public class InternetExplorer : IWebBrowser2
    {
        private readonly CookieContainer cookies = new CookieContainer();
        private readonly Window frame = new Window(IntPtr.Zero, "IEFrame", "Windows Internet Explorer");
        private HTMLDocumentClass document;
        private int iNavigation;
        private volatile bool bBusy;
        private Form window;

        // raised on the loading thread when a page has been loaded
        public event EventHandler DocumentChanged;

        public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            // Flags and TargetFrameName are ignored in this stub, unlike IE, which honours them.
            // Headers is taken whole as the POST content type, while IE reads it as extra header
            // lines such as "Content-Type: ...\r\n".
            Load(URL, PostData as byte[], Headers as string);
        }

        public bool Busy
        {
            get { return bBusy; }
        }

        public tagREADYSTATE ReadyState
        {
            // Only LOADING or COMPLETE appears in this stub, while IE also passes through its
            // other ready states as a page loads.
            get { return bBusy ? tagREADYSTATE.READYSTATE_LOADING : tagREADYSTATE.READYSTATE_COMPLETE; }
        }

        public object Document
        {
            get { return document; }
        }

        public string LocationName
        {
            get { return document == null ? "" : document.title; }
        }

        // shown, IE is a window of its own that shows the page's text under IE's frame title
        public bool Visible
        {
            get { return window != null && window.Visible; }
            set
            {
                if (value && window == null)
                {
                    ManualResetEvent shown = new ManualResetEvent(false);
                    Thread thread = new Thread(() =>
                    {
                        window = new Form { Text = frame.Text, Width = 800, Height = 600 };
                        window.Controls.Add(new AxWebBrowser(this) { Dock = DockStyle.Fill });
                        window.Shown += (sender, e) => shown.Set();
                        DocumentChanged += (sender, e) => window.BeginInvoke((MethodInvoker)(() => window.Text = frame.Text));
                        Application.Run(window);
                    }) { IsBackground = true };
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                    shown.WaitOne();
                }
                else if (window != null)
                {
                    window.BeginInvoke((MethodInvoker)(() => window.Visible = value));
                }
            }
        }

        public int HWND
        {
            get { return frame.Handle.ToInt32(); }
        }

        public void Quit()
        {
            frame.Close(null);
        }

        // starts loading on its own thread; busy until the page is complete
        private void Load(string url, byte[] postData, string contentType)
        {
            int iThis = Interlocked.Increment(ref iNavigation);
            bBusy = true;
            new Thread(() =>
            {
                HTMLDocumentClass loaded = Fetch(url, postData, contentType);
                if (iThis == iNavigation)
                {
                    if (loaded != null)
                    {
                        document = loaded;
                        frame.Text = document.title + " - Windows Internet Explorer";
                        DocumentChanged?.Invoke(this, EventArgs.Empty);
                        ShowAlerts(loaded);
                    }
                    bBusy = false;
                }
            }) { IsBackground = true }.Start();
        }

        // the page at url, or null for an attachment, which goes through the download dialogs
        private HTMLDocumentClass Fetch(string url, byte[] postData, string contentType)
        {
            try
            {
                // A javascript: url has no web request handler, so this throws and the stub shows
                // the cannot-display page, unlike IE, which runs the script in the current page.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.CookieContainer = cookies;
                if (postData != null)
                {
                    request.Method = "POST";
                    request.ContentType = contentType;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(postData, 0, postData.Length);
                    }
                }
                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException e) when (e.Response != null)
                {
                    response = (HttpWebResponse)e.Response;
                }
                using (response)
                using (MemoryStream body = new MemoryStream())
                {
                    response.GetResponseStream().CopyTo(body);
                    string disposition = response.Headers["Content-Disposition"] ?? "";
                    if (disposition.Contains("attachment"))
                    {
                        bBusy = false;
                        SaveAttachment(Regex.Match(disposition, "filename=\"?([^\";]*)").Groups[1].Value, body.ToArray());
                        return null;
                    }
                    // The body is always decoded as UTF-8 in this stub, while IE follows the
                    // charset that the response or the page declares.
                    return new HTMLDocumentClass(this, response.ResponseUri, Encoding.UTF8.GetString(body.ToArray()));
                }
            }
            catch (Exception e)
            {
                return new HTMLDocumentClass(this, new Uri("about:blank"), "<html><head><title>Internet Explorer cannot display the webpage</title></head><body>Internet Explorer cannot display the webpage. "
                    + WebUtility.HtmlEncode(url + ": " + e.Message) + "</body></html>");
            }
        }

        // IE's file-download dialog, then save-as under the registry's download directory
        private void SaveAttachment(string fileName, byte[] data)
        {
            string path = null;
            // Choosing Open does nothing in this stub, while IE would open the file.
            if (Window.ShowDialog("File Download", ref path, "&Open", "&Save", "Cancel") == "&Save")
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer");
                path = Path.Combine((key == null ? null : key.GetValue("Download Directory") as string) ?? "", fileName);
                if (Window.ShowDialog("Save As", ref path, "&Save", "Cancel") == "&Save")
                {
                    File.WriteAllBytes(path, data);
                }
            }
        }

        // each alert of the page's inline scripts is a popup that holds the page until it is closed
        private void ShowAlerts(HTMLDocumentClass page)
        {
            // No script runs in this stub. Only single-quoted alert calls found in inline script
            // text become popups, whether or not the script would reach them, while IE executes
            // the scripts.
            foreach (HtmlNode script in page.Html.DocumentNode.Descendants("script"))
            {
                foreach (Match alert in Regex.Matches(script.InnerText, @"alert\('([^']*)'\)"))
                {
                    string text = null;
                    Window.ShowDialog("Message from webpage", ref text, "OK");
                }
            }
        }

        // a click on a submit button posts its form, on a link follows it, on a file box opens the
        // choose-file dialog and returns when it closes
        internal void Click(HTMLElementClass element)
        {
            // Click handlers get no script here, unlike IE, which fires onclick and onsubmit
            // before the default action.
            HtmlNode node = element.Node;
            string type = node.GetAttributeValue("type", "").ToLowerInvariant();
            if (node.Name == "a" && node.Attributes["href"] != null)
            {
                Load(element.href, null, null);
            }
            else if (node.Name == "input" && type == "file")
            {
                string path = node.GetAttributeValue("value", "");
                if (Window.ShowDialog("Choose File to Upload", ref path, "&Open", "Cancel") == "&Open")
                {
                    node.SetAttributeValue("value", path);
                }
            }
            else if ((node.Name == "input" && type == "submit") || node.Name == "button")
            {
                HtmlNode form = node.SelectSingleNode("ancestor::form");
                if (form != null)
                {
                    Submit(element.Document, form, node);
                }
            }
        }

        private void Submit(HTMLDocumentClass page, HtmlNode form, HtmlNode button)
        {
            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
            bool bMultipart = false;
            foreach (HtmlNode control in form.SelectNodes(".//input|.//select|.//textarea") ?? new HtmlNodeCollection(form))
            {
                string name = control.GetAttributeValue("name", "");
                string type = control.GetAttributeValue("type", "text").ToLowerInvariant();
                HTMLElementClass element = page.Wrap(control);
                if (name == "" || ((type == "submit" || type == "button") && control != button))
                {
                    continue;
                }
                if (control.Name == "select")
                {
                    HtmlNode option = control.SelectSingleNode(".//option[@selected]") ?? control.SelectSingleNode(".//option");
                    fields.Add(new KeyValuePair<string, string>(name, option == null ? "" : option.GetAttributeValue("value", page.Wrap(option).text)));
                }
                else
                {
                    bMultipart |= type == "file";
                    fields.Add(new KeyValuePair<string, string>(type == "file" ? "file:" + name : name, control.Name == "textarea" ? element.innerText : element.value));
                }
            }

            string action = new Uri(page.Url, HtmlEntity.DeEntitize(form.GetAttributeValue("action", ""))).ToString();
            if (bMultipart)
            {
                string boundary = "----IeStandIn" + DateTime.Now.Ticks.ToString("x");
                MemoryStream body = new MemoryStream();
                foreach (KeyValuePair<string, string> field in fields)
                {
                    bool bFile = field.Key.StartsWith("file:");
                    string header = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + (bFile ? field.Key.Substring(5) : field.Key) + "\""
                        + (bFile ? "; filename=\"" + Path.GetFileName(field.Value) + "\"\r\nContent-Type: application/octet-stream" : "") + "\r\n\r\n";
                    byte[] content = bFile ? (field.Value == "" ? new byte[0] : File.ReadAllBytes(field.Value)) : Encoding.UTF8.GetBytes(field.Value);
                    body.Write(Encoding.UTF8.GetBytes(header), 0, Encoding.UTF8.GetByteCount(header));
                    body.Write(content, 0, content.Length);
                    body.Write(Encoding.UTF8.GetBytes("\r\n"), 0, 2);
                }
                byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                body.Write(end, 0, end.Length);
                Load(action, body.ToArray(), "multipart/form-data; boundary=" + boundary);
                return;
            }
            List<string> pairs = fields.ConvertAll(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value));
            if (form.GetAttributeValue("method", "get").ToLowerInvariant() == "post")
            {
                Load(action, Encoding.UTF8.GetBytes(string.Join("&", pairs)), "application/x-www-form-urlencoded");
            }
            else
            {
                Load(action.Split('?')[0] + "?" + string.Join("&", pairs), null, null);
            }
        }
    }
}
