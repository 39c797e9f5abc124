/*
 * Appends a timestamped message and a blank line to the given log file, and echoes the message to
 * the console. It does this only when the CreateLog option in settings.xml, under the
 * application's startup folder, is "1".
 */
namespace DownSort
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;

    class ExtractLog
    {
        public void Write(string Message, string LogFileLocation)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(Application.StartupPath + @"\Settings\settings.xml");
            XmlNode rootNode = xmlDoc.SelectSingleNode("Settings/FileOperations");
            // Settings are reloaded on every call, so a change to CreateLog takes effect at the
            // next message. A missing CreateLog attribute makes this line throw.
            if (rootNode.Attributes.GetNamedItem("CreateLog").Value == "1")
            {
                StreamWriter elog;
                if (File.Exists(LogFileLocation))
                {
                    elog = File.AppendText(LogFileLocation);
                }
                else
                {
                    elog = new StreamWriter(LogFileLocation);
                }
                elog.WriteLine(DateTime.Now + " " + Message);
                Console.WriteLine(Message);
                elog.WriteLine();
                elog.Close();
            }
        }
    }
}
