using System.Threading;
using System.Windows.Forms;
using AxSHDocVw;
using SHDocVw;

namespace WebEcs
{
    /// <summary>
    /// The IE driver over the browser control that the web viewer embeds. Its waits let the viewer
    /// paint while a page loads.
    /// </summary>
    public class WebDriver : IeDriver
    {
        public WebDriver() : base(null)
        {
        }

        public void AttachToBrowser(AxWebBrowser axWebBrowser)
        {
            ie = (IWebBrowser2)axWebBrowser.GetOcx();
        }

        protected override void Pause()
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }
    }
}
