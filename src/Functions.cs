/*
 * Provides the shared helpers behind a sorting pass: reading options from the settings file,
 * finding the first volume of a rar set, extracting it into a TempDir, and sending TV episodes to
 * the organise folder. Every settings lookup reloads the XML file, so values always reflect the
 * file on disk. ExtractFiles and OrganiseTV log through ExtractLog to the log path the caller
 * gives them. They hand file moves to OrganizeFiles.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace DownSort
{
    class Functions
    {
        readonly ExtractLog El = new ExtractLog();
        readonly OrganizeFiles organisefile = new OrganizeFiles();
        readonly ProcessFiles processfile = new ProcessFiles();
        /// <summary>
        /// One Unrar field is reused: each ExtractFiles call assigns a new instance, then closes
        /// and disposes it in its finally block.
        /// </summary>
        Unrar unrar;


        /// <summary>
        /// Returns true only when a rar file was found and every entry extracted without an
        /// exception. Callers treat false as the signal to copy instead of moving.
        /// </summary>
        public bool ExtractFiles(string DestinationFolder, string CompletedFolder, string PathToSettingsFile, string LogPath)
        {
            bool extraction = false;
            // GetRarFile lists CompletedFolder, so a missing download folder throws here before
            // anything is created.
            string rarfile = GetRarFile(CompletedFolder);
            string tempext_folder = DestinationFolder + @"\TempDir";
            if (!Directory.Exists(DestinationFolder))
            {
                El.Write("Unable to find " + DestinationFolder + " trying to create  " + DestinationFolder, LogPath);
                try
                {
                    Directory.CreateDirectory(DestinationFolder);
                }
                catch (Exception ex)
                {
                    El.Write("Unable to create " + DestinationFolder + ", " + ex + " using  " + CompletedFolder, LogPath);
                    // On failure, extraction falls back to the download folder. The recursive
                    // call's result is returned.
                    DestinationFolder = CompletedFolder;
                    // CompletedFolder was already listed above, so it exists, and the recursive
                    // call skips creation and cannot recurse again. For example, if D:\Sorted\Film
                    // cannot be created, extraction goes to C:\Downloads\Film\TempDir.
                    return ExtractFiles(DestinationFolder, CompletedFolder, PathToSettingsFile, LogPath);
                }
            }
            // An empty result means no suitable rar was found, and the method returns false
            // without creating TempDir.
            if (rarfile == "")
            {
                El.Write("No supported rar files found...moving on", LogPath);
            }
            else
            {

                if (!Directory.Exists(tempext_folder))
                {
                    Directory.CreateDirectory(tempext_folder);
                }
                try
                {
                    try
                    {
                        unrar = new Unrar();
                        unrar.DestinationPath = tempext_folder;
                        unrar.Open(rarfile, Unrar.OpenMode.Extract);
                        // ReadHeader advances through the archive one entry at a time. The log
                        // lines name the archive rather than the entry, so a multi-file archive
                        // logs one pair per entry.
                        while (unrar.ReadHeader())
                        {
                            El.Write("Attempting to Extract  " + rarfile, LogPath);
                            unrar.Extract();
                            El.Write("Successfully Extracted " + rarfile, LogPath);
                        }
                        // Success is recorded only after the loop ends normally. Any exception
                        // leaves it false and removes the partly filled TempDir.
                        extraction = true;
                    }
                    catch (Exception ex)
                    {

                        El.Write(ex.Message, LogPath);
                        ProcessFiles.DeleteDirectory(tempext_folder);
                    }
                }
                finally
                {
                    if (unrar != null)
                        unrar.Close();
                    unrar.Dispose();
                }

            }

            return extraction;
        }


        /// <summary>
        /// Nothing happens when TVFolder is "Default", or when CompletedFolder contains "Sample"
        /// anywhere; that check is case-sensitive. Only files directly in DestinationFolder are
        /// checked. Files that came from an extraction are moved, and originals are copied so the
        /// download stays intact.
        /// </summary>
        public void OrganiseTV(string TVFolder, string PathToSettingsFile, string CompletedFolder, string DestinationFolder, bool Extracted, string LogPath)
        {
            if (TVFolder != "Default")
            {
                if (!CompletedFolder.Contains("Sample") )
                {
                    string[] file = Directory.GetFiles(DestinationFolder);
                    foreach (string item in file.ToList())
                    {
                        if (organisefile.isTVShow(item))
                        {
                            if (Extracted)
                            {
                                organisefile.MoveFile(TVFolder, item, CompletedFolder, LogPath);
                            }
                            else
                            {
                                organisefile.CopyFile(TVFolder, item, CompletedFolder, LogPath);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Splits on the platform separator and returns the last piece. C:\Downloads\Show gives
        /// "Show", while a trailing separator gives "".
        /// </summary>
        public string GetDirectoryName(string path)
        {
            string[] el = path.Split(Path.DirectorySeparatorChar);
            return el[el.Length - 1];
        }


        /// <summary>
        /// Maps a logical folder name to its setting, and uses DestinationPath when the setting is
        /// "Default". Any other Name returns "".
        /// </summary>
        public string GetFolder(string Name, string DestinationPath, string SettingsPath)
        {
            string folder = "";
            if (Name== "DestinationFolder")
            {
                if (GetAttributeNode("ExtractTo", SettingsPath) != "Default")
                {
                    folder = GetAttributeNode("ExtractTo", SettingsPath);
                }
                else
                {
                    folder = DestinationPath;
                }
            }
            else if(Name=="MovieFolder")
            {
                if (GetAttributeNode("MoveMovie", SettingsPath) != "Default")
                {
                    folder = GetAttributeNode("MoveMovie", SettingsPath);
                }
                else
                {
                    folder =DestinationPath;
                }
            }
            else if (Name == "TVFolder")
            {
                if (GetAttributeNode("organise", SettingsPath) != "Default")
                {
                    folder = GetAttributeNode("organise", SettingsPath);
                }
                else
                {
                    folder = DestinationPath;
                }
            }
            return folder;
        }

        /// <summary>
        /// Recognises six option names and returns "" for any other, including CreateLog. A
        /// recognised name whose attribute is missing throws, so callers depend on CheckSettingsDir
        /// having added it.
        /// </summary>
        public string GetAttributeNode(string ItemName, string SettingsFilePath)
        {
            string ItemValue = "";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(SettingsFilePath);
            XmlNode rootNode = xmlDoc.SelectSingleNode("Settings/FileOperations");
            if (ItemName == "ExtractTo")
            {
                ItemValue = rootNode.Attributes.GetNamedItem("ExtractTo").Value;
            }
            else if (ItemName == "organise")
            {
                ItemValue = rootNode.Attributes.GetNamedItem("organise").Value;
            }
            else if (ItemName == "DelSample")
            {
                ItemValue = rootNode.Attributes.GetNamedItem("DelSample").Value;
            }
            else if (ItemName == "DelNone")
            {
                ItemValue = rootNode.Attributes.GetNamedItem("DelNone").Value;
            }
            else if (ItemName == "CreateSub")
            {
                ItemValue = rootNode.Attributes.GetNamedItem("CreateSub").Value;
            }
            else if (ItemName == "MoveMovie")
            {
                ItemValue = rootNode.Attributes.GetNamedItem("MoveMovie").Value;
            }
            return ItemValue;
        }

        /// <summary>
        /// Returns the last qualifying file in the order Directory.GetFiles lists them, or "" when
        /// none qualifies.
        /// </summary>
        public string GetRarFile(string DirectoryPath)
        {
            string Rarfile = "";
            string[] files = Directory.GetFiles(DirectoryPath, "*.rar");
            foreach (string s in files)
            {
                string extension = Path.GetExtension(s);
                Match m = Regex.Match(s, @"\.part(\d+)\.rar$", RegexOptions.IgnoreCase);
                // A file qualifies if its name ends in .part01.rar or .part1.rar, in any case, or
                // if it has no .partN suffix at all. With a.part01.rar and a.part02.rar only the
                // first qualifies, and b.rar qualifies on its own. a.part001.rar matches the
                // pattern but equals neither value, so it does not qualify.
                if (m.Success && m.Groups[0].Value.ToLower() == ".part01.rar" || m.Groups[0].Value.ToLower() == ".part1.rar")
                {
                    Rarfile = s;
                }
                else if (!m.Success )
                {
                    Rarfile = s;
                }
            }
            return Rarfile;
        }

        /// <summary>
        /// Returns "Default" when the file or all Labels elements are absent. Otherwise it returns
        /// "Yes" as soon as a label attribute, lower-cased, equals the given label, and "No" when
        /// none does. Callers lower-case their label, so "TV" matches label="tv".
        /// </summary>
        public string ExcludeLabel(string LabelFromDowns, string SettingsFilePath)
        {
            string exclude = "Default";
            if (File.Exists(SettingsFilePath))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(SettingsFilePath);

                foreach (XmlNode node in xmlDoc.SelectNodes("Settings/Labels"))
                {
                    XmlElement elt = (XmlElement)node;
                    if (LabelFromDowns == elt.GetAttributeNode("label").Value.ToLower())
                    {
                        exclude = "Yes";
                        break;
                    }
                    else
                    {
                        exclude = "No";
                    }
                }
            }
            return exclude;
        }

        /// <summary>
        /// A missing folder gives false, the same answer as a folder that has contents.
        /// </summary>
        public bool IsDirectoryEmpty(string path)
        {
            if (Directory.Exists(path))
            {
                return !Directory.EnumerateFileSystemEntries(path).Any();
            }
            else
            {
                return false;
            }
        }
    }
}
