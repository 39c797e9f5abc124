using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

// Tests rewrite the one shared settings.xml, so none may run beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DownSort.Tests
{
    /// <summary>
    /// Starts DownSort.exe as the download client does, with the stand-in listing site as its
    /// HTTP proxy, and makes the download folders it works on.
    /// </summary>
    static class Harness
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        // What the code under test reads in this process: beside the test host, not the exe.
        public static readonly string SettingsXmlPath = Path.Combine(Application.StartupPath, "Settings", "settings.xml");

        /// <summary>
        /// Writes the default settings, then the given Labels and FileOperations values. Run takes
        /// them beside the exe.
        /// </summary>
        public static void Settings(string[] labels, params (string Name, string Value)[] fileOperations)
        {
            File.Delete(SettingsXmlPath);
            new CheckFiles().CheckSettingsDir(Path.GetDirectoryName(SettingsXmlPath), SettingsXmlPath);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(SettingsXmlPath);
            XmlElement fileOps = (XmlElement)xmlDoc.SelectSingleNode("Settings/FileOperations");
            foreach (string label in labels)
            {
                XmlElement node = xmlDoc.CreateElement("Labels");
                node.SetAttribute("label", label);
                xmlDoc.DocumentElement.InsertBefore(node, fileOps);
            }
            foreach (var item in fileOperations)
            {
                fileOps.SetAttribute(item.Name, item.Value);
            }
            xmlDoc.Save(SettingsXmlPath);
        }

        /// <summary>
        /// A new folder with the given name, in a folder of its own.
        /// </summary>
        public static string Folder(string name)
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "downsort-" + Guid.NewGuid().ToString("N"), name)).FullName;
        }

        /// <summary>
        /// Copies test archives from data/ into the folder, creating it.
        /// </summary>
        public static string Put(string folder, params string[] dataFiles)
        {
            Directory.CreateDirectory(folder);
            foreach (string name in dataFiles)
            {
                File.Copy(Path.Combine(Bin, "data", name), Path.Combine(folder, name));
            }
            return folder;
        }

        /// <summary>
        /// Runs DownSort.exe on the download folder and returns its Downsort.log.
        /// </summary>
        public static string Run(string downloadFolder, string label = null)
        {
            Directory.CreateDirectory(Path.Combine(Bin, "Settings"));
            File.Copy(SettingsXmlPath, Path.Combine(Bin, "Settings", "settings.xml"), true);
            int port = FreePort();
            using (Process site = Start("python3", Quote(Path.Combine(Bin, "rlssite.py")) + " " + port + " " + Quote(Path.Combine(Bin, "listing.txt"))))
            {
                try
                {
                    WaitForSite(port);
                    string args = Quote(Path.Combine(Bin, "DownSort.exe")) + " " + Quote(downloadFolder) + (label == null ? "" : " " + Quote(label));
                    using (Process downSort = Start("mono", args, ("MONO_IOMAP", "all"), ("http_proxy", "http://127.0.0.1:" + port)))
                    {
                        Assert.True(downSort.WaitForExit(60000), "DownSort.exe did not end");
                    }
                }
                finally
                {
                    site.Kill();
                }
            }
            return File.ReadAllText(Path.Combine(downloadFolder, "Downsort.log"));
        }

        static Process Start(string program, string args, params (string Name, string Value)[] environment)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, args) { UseShellExecute = false };
            info.EnvironmentVariables.Remove("no_proxy");
            foreach (var item in environment)
            {
                info.EnvironmentVariables[item.Name] = item.Value;
            }
            return Process.Start(info);
        }

        static string Quote(string arg)
        {
            return "\"" + arg + "\"";
        }

        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static void WaitForSite(int port)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public static string[] FilesUnder(string folder)
        {
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1)).OrderBy(f => f).ToArray();
        }
    }
}
