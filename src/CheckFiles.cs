/*
 * Creates a default settings XML file when the settings folder or the file is missing, and
 * otherwise adds back any FileOperations option that an existing file lacks. The create branch
 * builds the whole document in memory and saves it once. The repair branch loads the file, checks
 * each of the seven FileOperations attributes in turn, and saves after each one it adds. The
 * attribute readers in Functions and the log writer read these attributes by name and use them
 * directly, so this check runs before them in Form1.
 */
namespace DownSort
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Windows.Forms;

    class CheckFiles
    {
        /// <summary>
        /// SettingsDirLocation is the folder and SetPath is the full path of the XML file inside
        /// it. The method returns nothing, and an exception from Load or Save is not caught here,
        /// so it reaches the caller.
        /// </summary>
        public void CheckSettingsDir(string SettingsDirLocation, string SetPath)
        {
            // The non-short-circuit | evaluates both checks, and a missing file alone is enough to
            // take this branch. The default document is therefore only written where no settings
            // file exists yet, and an existing file goes to the repair branch instead.
            if(!Directory.Exists(SettingsDirLocation) | !File.Exists(SetPath))
            {
                // CreateDirectory returns without error when the folder already exists, which
                // covers the case where only the file was missing.
                Directory.CreateDirectory(SettingsDirLocation);
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode xmldecl;
                XmlNode rootNode;
                XmlNode extNode;
                XmlAttribute extAttr;
                XmlNode AvinewNode;
                XmlAttribute AvinewAttr;
                XmlNode WmvnewNode;
                XmlAttribute WmvnewAttr;
                XmlNode Mp4newNode;
                XmlAttribute Mp4newAttr;
                XmlNode Mp3newNode;
                XmlAttribute Mp3newAttr;
                XmlNode Idxnode;
                XmlAttribute Idxattr;
                XmlNode Subnode;
                XmlAttribute Subattr;
                XmlNode fileOpNode;

                XmlAttribute DelSampleAttr, organiseAttr, extractToAttr, createSubAttr, delNoneAttr, moveMovieAttr, createLogAttr;
                // The declaration is appended before the root element so that it comes first in
                // the saved file.
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                xmlDoc.AppendChild(xmldecl);

                // Thirteen Extensions elements follow, each holding one wildcard pattern in its
                // ext attribute. They are written only when the file is created, because the
                // repair branch below restores FileOperations attributes and never touches
                // Extensions.
                rootNode = xmlDoc.CreateElement("Settings");
                xmlDoc.AppendChild(rootNode);
                extNode = xmlDoc.CreateElement("Extensions");
                extAttr = xmlDoc.CreateAttribute("ext");
                extAttr.Value = "*.mkv";
                extNode.Attributes.Append(extAttr);
                rootNode.AppendChild(extNode);
                extNode = xmlDoc.CreateElement("Extensions");
                extAttr = xmlDoc.CreateAttribute("ext");
                extAttr.Value = "*.iso";
                extNode.Attributes.Append(extAttr);
                rootNode.AppendChild(extNode);
                extNode = xmlDoc.CreateElement("Extensions");
                extAttr = xmlDoc.CreateAttribute("ext");
                extAttr.Value = "*.exe";
                extNode.Attributes.Append(extAttr);
                rootNode.AppendChild(extNode);
                extNode = xmlDoc.CreateElement("Extensions");
                extAttr = xmlDoc.CreateAttribute("ext");
                extAttr.Value = "*.txt";
                extNode.Attributes.Append(extAttr);
                rootNode.AppendChild(extNode);
                extNode = xmlDoc.CreateElement("Extensions");
                extAttr = xmlDoc.CreateAttribute("ext");
                extAttr.Value = "*.zip";
                extNode.Attributes.Append(extAttr);
                rootNode.AppendChild(extNode);
                extNode = xmlDoc.CreateElement("Extensions");
                extAttr = xmlDoc.CreateAttribute("ext");
                extAttr.Value = "*.nrg";
                extNode.Attributes.Append(extAttr);
                rootNode.AppendChild(extNode);
                extNode = xmlDoc.CreateElement("Extensions");
                extAttr = xmlDoc.CreateAttribute("ext");
                extAttr.Value = "*.nfo";
                extNode.Attributes.Append(extAttr);
                rootNode.AppendChild(extNode);
                AvinewNode = xmlDoc.CreateElement("Extensions");
                AvinewAttr = xmlDoc.CreateAttribute("ext");
                AvinewAttr.Value = "*.avi";
                AvinewNode.Attributes.Append(AvinewAttr);
                rootNode.AppendChild(AvinewNode);
                WmvnewNode = xmlDoc.CreateElement("Extensions");
                WmvnewAttr = xmlDoc.CreateAttribute("ext");
                WmvnewAttr.Value = "*.wmv";
                WmvnewNode.Attributes.Append(WmvnewAttr);
                rootNode.AppendChild(WmvnewNode);
                Mp4newNode = xmlDoc.CreateElement("Extensions");
                Mp4newAttr = xmlDoc.CreateAttribute("ext");
                Mp4newAttr.Value = "*.mp4";
                Mp4newNode.Attributes.Append(Mp4newAttr);
                rootNode.AppendChild(Mp4newNode);
                Mp3newNode = xmlDoc.CreateElement("Extensions");
                Mp3newAttr = xmlDoc.CreateAttribute("ext");
                Mp3newAttr.Value = "*.mp3";
                Mp3newNode.Attributes.Append(Mp3newAttr);
                rootNode.AppendChild(Mp3newNode);
                Idxnode = xmlDoc.CreateElement("Extensions");
                Idxattr = xmlDoc.CreateAttribute("ext");
                Idxattr.Value = "*.idx";
                Idxnode.Attributes.Append(Idxattr);
                rootNode.AppendChild(Idxnode);
                Subnode = xmlDoc.CreateElement("Extensions");
                Subattr = xmlDoc.CreateAttribute("ext");
                Subattr.Value = "*.sub";
                Subnode.Attributes.Append(Subattr);
                rootNode.AppendChild(Subnode);

                // One FileOperations element holds the options as string attributes. Flags use "0"
                // and "1", and folder options use the literal "Default", which Form1 and Functions
                // compare against to mean that no custom folder is set.
                fileOpNode = xmlDoc.CreateElement("FileOperations");
                DelSampleAttr = xmlDoc.CreateAttribute("DelSample");
                organiseAttr = xmlDoc.CreateAttribute("organise");
                extractToAttr = xmlDoc.CreateAttribute("ExtractTo");
                createSubAttr = xmlDoc.CreateAttribute("CreateSub");
                delNoneAttr = xmlDoc.CreateAttribute("DelNone");
                moveMovieAttr = xmlDoc.CreateAttribute("MoveMovie");
                createLogAttr = xmlDoc.CreateAttribute("CreateLog");
                // With these defaults only logging is on. ExtractTo "Default" makes GetFolder fall
                // back to the download folder itself, and organise and MoveMovie "Default" turn
                // off TV organising and the final movie move in Form1.
                DelSampleAttr.Value = "0";
                organiseAttr.Value = "Default";
                extractToAttr.Value = "Default";
                createSubAttr.Value = "0";
                delNoneAttr.Value = "0";
                moveMovieAttr.Value = "Default";
                createLogAttr.Value = "1";
                fileOpNode.Attributes.Append(DelSampleAttr);
                fileOpNode.Attributes.Append(organiseAttr);
                fileOpNode.Attributes.Append(extractToAttr);
                fileOpNode.Attributes.Append(createSubAttr);
                fileOpNode.Attributes.Append(delNoneAttr);
                fileOpNode.Attributes.Append(moveMovieAttr);
                fileOpNode.Attributes.Append(createLogAttr);
                rootNode.AppendChild(fileOpNode);

                // The folder was created above, so the file can be written at SetPath.
                xmlDoc.Save(SetPath);
            }
            else
            {
                XmlDocument xmlDoc = new XmlDocument();
                // Load throws if the existing file is not well-formed XML, and that exception
                // reaches the caller.
                xmlDoc.Load(SetPath);
                // The path is resolved from the document node, so it selects the FileOperations
                // child of the root Settings element. The cast to XmlElement is needed for
                // GetAttributeNode and SetAttribute.
                XmlNode rootNode = xmlDoc.SelectSingleNode("Settings/FileOperations");
                XmlElement getroot = (XmlElement)rootNode;

                XmlAttribute newAttr;
                try
                {
                    // GetAttributeNode returns null when the attribute is absent, so reading
                    // .Value throws a NullReferenceException. The empty if body exists only to
                    // trigger that throw, and the catch block does the repair. An attribute that
                    // is present, even with an empty value, is left as it is.
                    if (getroot.GetAttributeNode("CreateLog").Value != null)
                    {}
                }
                catch (Exception)
                {
                    // The new attribute is appended empty, and SetAttribute then gives it a value
                    // by name. The file is saved inside each catch, so a file that lacks several
                    // attributes is written once per missing attribute, in the order of these
                    // blocks.
                    newAttr = xmlDoc.CreateAttribute("CreateLog");
                    rootNode.Attributes.Append(newAttr);
                    getroot.SetAttribute("CreateLog", "1");
                    xmlDoc.Save(SetPath);
                    getroot.SetAttribute("CreateLog", "1");
                }
                try
                {
                    if (getroot.GetAttributeNode("MoveMovie").Value != null)
                    {}
                }
                catch (Exception)
                {
                    // MoveMovie, organise and ExtractTo get "Default", as in the create branch. A
                    // repaired file therefore behaves like a new one for these folder options.
                    newAttr = xmlDoc.CreateAttribute("MoveMovie");
                    rootNode.Attributes.Append(newAttr);
                    getroot.SetAttribute("MoveMovie", "Default");
                    xmlDoc.Save(SetPath);
                    getroot.SetAttribute("MoveMovie", "Default");
                }
                try
                {
                    if (getroot.GetAttributeNode("organise").Value != null)
                    {}
                }
                catch (Exception)
                {
                    newAttr = xmlDoc.CreateAttribute("organise");
                    rootNode.Attributes.Append(newAttr);
                    getroot.SetAttribute("organise", "Default");
                    xmlDoc.Save(SetPath);
                    getroot.SetAttribute("organise", "Default");
                }
                try
                {
                    // DelSample, CreateSub and DelNone default to "0". With CreateSub at "0",
                    // Form1 extracts straight into the destination folder rather than into a
                    // per-download subfolder.
                    if (getroot.GetAttributeNode("DelSample").Value != null)
                    {}
                }
                catch (Exception)
                {
                    newAttr = xmlDoc.CreateAttribute("DelSample");
                    rootNode.Attributes.Append(newAttr);
                    getroot.SetAttribute("DelSample", "0");
                    xmlDoc.Save(SetPath);
                    getroot.SetAttribute("DelSample", "0");
                }
                try
                {
                    if (getroot.GetAttributeNode("ExtractTo").Value != null)
                    {}
                }
                catch (Exception)
                {
                    newAttr = xmlDoc.CreateAttribute("ExtractTo");
                    rootNode.Attributes.Append(newAttr);
                    getroot.SetAttribute("ExtractTo", "Default");
                    xmlDoc.Save(SetPath);
                    getroot.SetAttribute("ExtractTo", "Default");
                }
                try
                {
                    if (getroot.GetAttributeNode("CreateSub").Value != null)
                    {}
                }
                catch (Exception)
                {
                    newAttr = xmlDoc.CreateAttribute("CreateSub");
                    rootNode.Attributes.Append(newAttr);
                    getroot.SetAttribute("CreateSub", "0");
                    xmlDoc.Save(SetPath);
                    getroot.SetAttribute("CreateSub", "0");
                }
                try
                {
                    // Each block has its own try, so one missing attribute does not stop the
                    // checks for the attributes after it.
                    if (getroot.GetAttributeNode("DelNone").Value != null)
                    {}
                }
                catch(Exception)
                {
                    newAttr = xmlDoc.CreateAttribute("DelNone");
                    rootNode.Attributes.Append(newAttr);
                    getroot.SetAttribute("DelNone", "0");
                    xmlDoc.Save(SetPath);
                    getroot.SetAttribute("DelNone", "0");
                }
            }
        }
    }
}
