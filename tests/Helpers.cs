/*
 * Starts the two mono programs the tests drive and prepares their folders. Portal writes
 * accounts.txt and picks a free loopback port. It then launches MedicaidMaPortal.exe on that port
 * and returns once the portal has written a line of output; AddResponse seeds files it can hand
 * out, and Dispose kills it. Pass makes a fresh temporary folder holding Script.ccs and
 * Startup.ccs, which point MedicaidMa.exe at a login URL, usually a Portal's. Run launches the
 * program there and waits for it, and the log properties read what it left behind.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace WebEcs.Tests
{
    // the portal stand-in on a free loopback port, with its own accounts and folders
    internal sealed class Portal : IDisposable
    {
        /// <summary>
        /// Path and query of the portal's login page; Pass(Portal, ...) appends it to Url, and
        /// tests append it to an address where nothing is started.
        /// </summary>
        public const string LoginPath = "/EHSProviderPortal/appmanager/provider/desktop?_nfpb=true&_pageLabel=PortalFramework_portal_page_18_page_19";
        public readonly string Url;
        public readonly string Responses;
        public readonly string Uploads;
        private readonly Process process;

        /// <summary>
        /// The accounts text is written verbatim; the default is one account with two submitter ids
        /// and a last field of 0, while the expired-password test passes 1 there.
        /// </summary>
        public Portal(string accounts = "provider1 Secret1 1100001,1100002 0", bool testing = false)
        {
            string folder = Pass.NewFolder();
            Responses = Directory.CreateDirectory(Path.Combine(folder, "responses")).FullName;
            Uploads = Path.Combine(folder, "uploads");
            File.WriteAllText(Path.Combine(folder, "accounts.txt"), accounts);
            // Port 0 lets the system choose a free port; the listener is stopped at once so the
            // portal process can bind that number.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port;
            process = Pass.Mono("MedicaidMaPortal.exe", port + " accounts.txt responses uploads" + (testing ? " testing" : ""), folder);
            // Blocks until the portal writes its first output line, so a Portal is returned only
            // after its process has got that far.
            process.StandardOutput.ReadLine();
        }

        public void AddResponse(string name, DateTime date)
        {
            string file = Path.Combine(Responses, name);
            File.WriteAllText(file, "ISA*" + name);
            // The last-write time is the date the download tests filter on, and the 'ISA*' plus
            // name content lets a test compare a saved file with what was seeded.
            File.SetLastWriteTime(file, date);
        }

        public void Dispose()
        {
            // Every test wraps its Portal in using, so the process is killed even when an
            // assertion fails.
            process.Kill();
        }
    }

    // one run of MedicaidMa.exe, as the README starts it, in a working folder of its own
    internal sealed class Pass
    {
        public const string Login = "<Username>provider1</Username><Password>Secret1</Password><SubmitterId>1100001</SubmitterId>";
        /// <summary>
        /// Initialized before either constructor body runs, so Upload, Download and FileOf can rely
        /// on it.
        /// </summary>
        public readonly string Folder = NewFolder();
        public readonly string Upload;
        public readonly string Download;

        public Pass(string loginUrl, string startupScript)
        {
            // Upload is created and ends in '/', so tests add names by concatenation; Download
            // gets the same ending but is left for the program to create.
            Upload = Directory.CreateDirectory(Path.Combine(Folder, "upload")).FullName + "/";
            Download = Path.Combine(Folder, "download") + "/";
            string home = loginUrl.Substring(0, loginUrl.IndexOf('/', 8) + 1);
            // Escaped as &amp; because it goes into XML; the upload and download pages are this
            // prefix plus 292 and 293.
            string desktop = home + "EHSProviderPortal/appmanager/provider/desktop?_nfpb=true&amp;_pageLabel=PortalFramework_portal_page_";
            File.WriteAllText(FileOf("Script.ccs"), "<MedicaidMaScript><HomeUrl>" + home + "</HomeUrl>"
                + "<LoginUrlTesting>" + loginUrl.Replace("&", "&amp;") + "</LoginUrlTesting><LoginUrlProduction>" + loginUrl.Replace("&", "&amp;") + "</LoginUrlProduction>"
                + "<UploadPageUrlProduction>" + desktop + "292</UploadPageUrlProduction><DownloadPageUrlProduction>" + desktop + "293</DownloadPageUrlProduction>"
                + "<UploadDirectory>" + Upload + "</UploadDirectory><DownloadDirectory>" + Download + "</DownloadDirectory></MedicaidMaScript>");
            // as PelreTo writes it, with an XML declaration before the root
            File.WriteAllText(FileOf("Startup.ccs"), "<?xml version=\"1.0\"?>\n<Startup>" + startupScript + "</Startup>");
        }

        public Pass(Portal portal, string startupScript) : this(portal.Url + Portal.LoginPath, startupScript)
        {
        }

        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "MedicaidMaTests", Guid.NewGuid().ToString("N"))).FullName;
        }

        // a file of the run's folder, named as the program names it
        public string FileOf(string name)
        {
            // Where '\' is not a path separator, as under mono on Unix, this path is not rooted,
            // so the result is one file name inside Folder.
            return Path.Combine(Folder, @"c:\norrimex\ecs\MedicaidMa\MedicaidMa" + name);
        }

        public string Read(string name)
        {
            // A log the run never wrote reads as empty instead of throwing.
            return File.Exists(FileOf(name)) ? File.ReadAllText(FileOf(name)) : "";
        }

        public string Activity { get { return Read("Activity.log"); } }
        public string Capture { get { return Read("Capture.xml"); } }
        public string Errors { get { return Read("Error.log"); } }
        public string Status { get { return Read("Status.log"); } }

        // runs the pass to its end; whileRunning is called once the program has started
        public void Run(Action whileRunning = null)
        {
            Process process = Mono("MedicaidMa.exe", "", Folder);
            if (whileRunning != null)
            {
                whileRunning();
            }
            // 300000 ms is five minutes; after that the program is killed and the test fails with
            // TimeoutException.
            if (!process.WaitForExit(300000))
            {
                process.Kill();
                throw new TimeoutException("MedicaidMa.exe did not end");
            }
        }

        public static Process Mono(string exe, string arguments, string folder)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + " " + arguments);
            start.WorkingDirectory = folder;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            // HOME is the working folder, so mono's per-user files, such as its registry under
            // .mono, land in the run's folder.
            start.EnvironmentVariables["HOME"] = folder;
            return Process.Start(start);
        }
    }
}
