using System;
using System.Windows.Forms;
using AxSHDocVw;

namespace WebEcs
{
    /// <summary>
    /// The window of web browser mode: it embeds the browser, drives the site through the main
    /// instance's web driver with the main instance's own steps, and closes when the pass ends.
    /// </summary>
    public class WebViewer : Form
    {
        private readonly MedicaidMaMain main;
        private readonly AxWebBrowser axWebBrowser = new AxWebBrowser();

        public WebViewer(MedicaidMaMain medicaidMaMain)
        {
            main = medicaidMaMain;
            Text = "Medicaid MA Web ECS";
            Width = 800;
            Height = 600;
            axWebBrowser.Dock = DockStyle.Fill;
            Controls.Add(axWebBrowser);
            main.webDriver.AttachToBrowser(axWebBrowser);
            Shown += (sender, e) => BeginInvoke((MethodInvoker)RunPass);
        }

        // the steps AutomateWebsite runs for the transmit mode, through the web driver
        private void RunPass()
        {
            main.ieDriver = main.webDriver;
            string sMode = main.sTransmitMode;
            if (main.NavigateToWebsite() && main.LoginToWebsite())
            {
                if ((sMode.Equals("0") || sMode.Equals("1")) && main.NavigateToUploadPageAlt())
                {
                    main.UploadClaimsFile();
                }
                if ((sMode.Equals("0") || sMode.Equals("2") || sMode.Equals("4")) && main.NavigateToDownloadPageAlt())
                {
                    main.DownloadReportFiles();
                }
                main.LogoutFromWebsite();
            }
            Close();
        }
    }
}
