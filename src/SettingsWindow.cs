using System;
using System.Windows.Forms;
using System.Xml;

namespace DownSort
{
    /// <summary>
    /// Shown when the program starts with no arguments. It edits Settings\settings.xml beside the
    /// exe, the file that the processing run reads.
    /// </summary>
    public partial class SettingsWindow : Form
    {
        readonly string SettingsLocation = Application.StartupPath + @"\Settings\";
        readonly string SettingsXmlPath = Application.StartupPath + @"\Settings\settings.xml";

        public SettingsWindow()
        {
            InitializeComponent();
        }

        private void SettingsWindow_Load(object sender, EventArgs e)
        {
            // The no-argument start never runs Form1's check, so the file is created here.
            new CheckFiles().CheckSettingsDir(SettingsLocation, SettingsXmlPath);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(SettingsXmlPath);

            ExtensionsBox.Lines = (string[])ProcessFiles.GetExtensions(SettingsXmlPath).ToArray(typeof(string));
            foreach (XmlElement label in xmlDoc.SelectNodes("Settings/Labels"))
            {
                LabelsBox.AppendText(label.GetAttribute("label") + Environment.NewLine);
            }

            XmlElement fileOps = (XmlElement)xmlDoc.SelectSingleNode("Settings/FileOperations");
            ExtractToBox.Text = fileOps.GetAttribute("ExtractTo");
            TVFolderBox.Text = fileOps.GetAttribute("organise");
            MovieFolderBox.Text = fileOps.GetAttribute("MoveMovie");
            DelSampleCheck.Checked = fileOps.GetAttribute("DelSample") == "1";
            CreateSubCheck.Checked = fileOps.GetAttribute("CreateSub") == "1";
            DelNoneCheck.Checked = fileOps.GetAttribute("DelNone") == "1";
            CreateLogCheck.Checked = fileOps.GetAttribute("CreateLog") == "1";
        }

        /// <summary>
        /// Writes the file again in the shape that CheckSettingsDir gives it: one Extensions
        /// element per pattern, one Labels element per label, then FileOperations.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null));
            XmlElement rootNode = xmlDoc.CreateElement("Settings");
            xmlDoc.AppendChild(rootNode);
            AppendLines(rootNode, "Extensions", "ext", ExtensionsBox.Lines);
            AppendLines(rootNode, "Labels", "label", LabelsBox.Lines);

            XmlElement fileOps = xmlDoc.CreateElement("FileOperations");
            fileOps.SetAttribute("DelSample", DelSampleCheck.Checked ? "1" : "0");
            fileOps.SetAttribute("organise", FolderValue(TVFolderBox));
            fileOps.SetAttribute("ExtractTo", FolderValue(ExtractToBox));
            fileOps.SetAttribute("CreateSub", CreateSubCheck.Checked ? "1" : "0");
            fileOps.SetAttribute("DelNone", DelNoneCheck.Checked ? "1" : "0");
            fileOps.SetAttribute("MoveMovie", FolderValue(MovieFolderBox));
            fileOps.SetAttribute("CreateLog", CreateLogCheck.Checked ? "1" : "0");
            rootNode.AppendChild(fileOps);
            xmlDoc.Save(SettingsXmlPath);
        }

        private static void AppendLines(XmlElement rootNode, string elementName, string attributeName, string[] lines)
        {
            foreach (string line in lines)
            {
                if (line.Trim() != "")
                {
                    XmlElement node = rootNode.OwnerDocument.CreateElement(elementName);
                    node.SetAttribute(attributeName, line.Trim());
                    rootNode.AppendChild(node);
                }
            }
        }

        /// <summary>
        /// "Default" means no folder is set, so an empty box is saved as "Default".
        /// </summary>
        private static string FolderValue(TextBox box)
        {
            return box.Text.Trim() == "" ? "Default" : box.Text.Trim();
        }

        private void SettingsWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Form1 stays hidden behind this window and would keep the program running.
            Application.Exit();
        }
    }
}
