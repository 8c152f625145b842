// Stand-in for the Internet Explorer control that Windows Forms programs host (the AxSHDocVw
// interop), which can't run here: a Control that shows the text of the page its browser object
// has loaded, and hands out that object, the same as the Internet Explorer stand-in.
using System;
using System.Drawing;
using System.Windows.Forms;
using mshtml;

namespace AxSHDocVw
{
    public class AxWebBrowser : Control
    {
        private readonly SHDocVw.InternetExplorer browser;

        public AxWebBrowser() : this(new SHDocVw.InternetExplorer())
        {
        }

        internal AxWebBrowser(SHDocVw.InternetExplorer internetExplorer)
        {
            browser = internetExplorer;
            BackColor = Color.White;
            browser.DocumentChanged += (sender, e) =>
            {
                if (IsHandleCreated)
                {
                    BeginInvoke((MethodInvoker)Invalidate);
                }
            };
        }

        public object GetOcx()
        {
            return browser;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            IHTMLDocument2 document = (IHTMLDocument2)browser.Document;
            if (document != null)
            {
                TextRenderer.DrawText(e.Graphics, document.title + "\n\n" + document.body.innerText, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
            }
        }
    }
}
