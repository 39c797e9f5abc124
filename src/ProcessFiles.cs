/*
 * Copies or moves downloaded files and folders from a source folder into a destination according
 * to an XML settings file, then removes source files and sample folders as that file allows.
 * CopyFiles, MoveFiles and DeleteFiles load the settings anew on every call. They read the ext
 * attributes of Settings/Extensions nodes to choose which top-level files to take, and the
 * DelNone, CreateSub and DelSample attributes of Settings/FileOperations to switch folder handling
 * and deletion. Whole folders go through the recursive CopyDirectory or Directory.Move, and are
 * removed through the recursive DeleteDirectory, with progress written to a log by a shared
 * ExtractLog. DeleteFiles removes source files only when the destination already holds something,
 * so it only has effect once a transfer has filled it.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;

namespace DownSort
{
    /// <summary>
    /// Its only state is the logger; every operation gets its folders, settings path and log path
    /// as arguments.
    /// </summary>
    class ProcessFiles
    {
        /// <summary>
        /// Logger used by the instance methods; every message goes to Write together with the
        /// caller's log path.
        /// </summary>
        ExtractLog EL = new ExtractLog();

        /// <summary>
        /// Returns the ext attribute of each Settings/Extensions node in document order, for
        /// example an entry like "*.mkv" with its star kept. No nodes give an empty list, while a
        /// node lacking ext makes GetNamedItem return null and the Value access throw.
        /// </summary>
        public static ArrayList GetExtensions(string PathToXML)
        {

            ArrayList ExtArray = new ArrayList();
            XmlDocument doc = new XmlDocument();
            doc.Load(PathToXML);


            foreach (XmlNode ext in doc.SelectNodes("Settings/Extensions"))
            {
                ExtArray.Add(ext.Attributes.GetNamedItem("ext").Value);
            }
            return ExtArray;
        }

        /// <summary>
        /// Copies matching top-level files of FromDirectory into ToDirectory without overwriting,
        /// then handles each immediate subfolder in one of two ways, depending on whether
        /// FromDirectory lies under a TempDir path. Nothing happens when FromDirectory is missing,
        /// and ToDirectory is created on demand.
        /// </summary>
        public void CopyFiles(string FromDirectory, string ToDirectory, string PathToXML, string LogPath)
        {
        XmlDocument doc = new XmlDocument();
        doc.Load(PathToXML);
        string NewDirPath = ToDirectory;

            if (Directory.Exists(FromDirectory))
            {
                string[] directories = Directory.GetDirectories(FromDirectory);
                string[] files1 = Directory.GetFiles(FromDirectory);
                ArrayList ExtArray = new ArrayList();


                XmlNodeList extNodes = doc.SelectNodes("Settings/Extensions");
                if (Directory.Exists(ToDirectory) == false)
                {
                    EL.Write("Creating " + ToDirectory, LogPath);

                    Directory.CreateDirectory(ToDirectory);
                }

                foreach (XmlNode node in extNodes)
                {
                    ExtArray.Add(node.Attributes.GetNamedItem("ext").Value);
                }

                foreach (string s in ExtArray)
                {
                    foreach (string file1 in files1)
                    {
                        // Stripping the star turns "*.mkv" into ".mkv", which is compared exactly
                        // and case-sensitively, so "a.MKV" is not taken. Each file is tested once
                        // per entry, so a duplicated entry finds the target already there and
                        // copies nothing more.
                        if (s.Replace("*", "") == Path.GetExtension(file1))
                        {
                            // Existing targets are left as they are. The separator is always a
                            // backslash.
                            if (!File.Exists(NewDirPath + "\\" + Path.GetFileName(file1)))
                            {
                                EL.Write("Copying " + file1 + " to " + NewDirPath, LogPath);

                                File.Copy(file1, NewDirPath + "\\" + Path.GetFileName(file1));
                            }

                        }
                    }

                }
                foreach (string directory in directories)
                {
                    // The last split element is the subfolder's own name, so a subfolder path
                    // ending in "\Show" gives "Show" and the target ToDirectory\Show.
                    string[] ArryDirs = directory.Split(Path.DirectorySeparatorChar);
                    int Index = ArryDirs.Length - 1;
                    // Any path containing "TempDir" anywhere, case-sensitive, is left out of the
                    // settings-driven copy.
                    // So is ToDirectory itself, when it lies inside FromDirectory.
                    if (directory.Contains("TempDir") == false && Path.GetFullPath(directory) != Path.GetFullPath(ToDirectory))
                    {
                        // Subfolders are copied here only when DelNone is exactly "0"; any other
                        // value skips this branch. A folder named sample in any letter case is
                        // skipped. A name that already exists in ToDirectory is not copied, though
                        // the copy message is still logged.
                        XmlNode fileops = doc.SelectSingleNode("Settings/FileOperations");
                        if (fileops.Attributes.GetNamedItem("DelNone").Value == "0")
                        {
                            if (ArryDirs[Index].ToLower() != "sample")
                            {
                                EL.Write("Copying " + directory + " to " + ToDirectory, LogPath);
                                if (Directory.Exists(ToDirectory + "\\" + ArryDirs[Index]) == false)
                                {
                                    CopyDirectory(directory, ToDirectory + "\\" + ArryDirs[Index], true);
                                }
                            }
                            else
                            {
                                EL.Write("Skipping copy of " + directory, LogPath);
                            }
                        }
                    }

                    // Every subfolder path starts with FromDirectory, so whenever this holds the
                    // branch above was skipped for the same folder, and the two never both act on
                    // one subfolder. This branch consults neither DelNone nor the sample name.
                    if (FromDirectory.Contains("TempDir") == true)
                    {
                        //if too many files go to Temp Dir then just move without checking
                        EL.Write("Copying " + directory + " to " + ToDirectory, LogPath);
                        if (Directory.Exists(ToDirectory + "\\" + ArryDirs[Index]) == false)
                        {
                            CopyDirectory(directory, ToDirectory + "\\" + ArryDirs[Index], true);
                        }
                        else
                        {
                            //here we overwrite existing files in order to 
                            //ensure that the files with better attributes
                            //are coming through. If say there is a rar file
                            //from one source and then finds a d/l of files then
                            //it should replace them
                            string[] files = Directory.GetFiles(directory);

                            // Only files directly inside the subfolder are handled, and they are
                            // moved, not copied. A file goes across only when no file of that name
                            // sits directly in ToDirectory. File.Delete first clears any
                            // same-named file in the target subfolder so File.Move cannot fail on
                            // it, and does nothing if none is there.
                            foreach (string file2 in files)
                            {
                                if (File.Exists(ToDirectory + "\\" + Path.GetFileName(file2)) == false)
                                {
                                    File.Delete(ToDirectory + "\\" + ArryDirs[Index] + "\\" + Path.GetFileName(file2));
                                    File.Move(file2, ToDirectory + "\\" + ArryDirs[Index] + "\\" + Path.GetFileName(file2));
                                }
                            }
                        }
                    }

                }


            }
        }

        /// <summary>
        /// Follows the same flow as CopyFiles but moves, so matching top-level files and qualifying
        /// subfolders leave FromDirectory. Its subfolder filter checks only for "TempDir", so
        /// folders named sample are moved as well.
        /// </summary>
        public void MoveFiles(string FromDirectory, string ToDirectory, string PathToXML, string LogPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(PathToXML);
            string NewDirPath = ToDirectory;
            if (Directory.Exists(FromDirectory))
            {
                string[] directories = Directory.GetDirectories(FromDirectory);
                string[] files = Directory.GetFiles(FromDirectory);
                ArrayList ExtArray = new ArrayList();

                XmlNodeList extNodes = doc.SelectNodes("Settings/Extensions");
                if (Directory.Exists(ToDirectory) == false)
                {
                    EL.Write("Creating " + ToDirectory, LogPath);

                    Directory.CreateDirectory(ToDirectory);
                }

                foreach (XmlNode node in extNodes)
                {
                    ExtArray.Add(node.Attributes.GetNamedItem("ext").Value);
                }

                foreach (string s in ExtArray)
                {
                    foreach (string file1 in files)
                    {

                        if (s.Replace("*", "") == Path.GetExtension(file1))
                        {
                            // Either CreateSub value leads to the same log message and move into
                            // NewDirPath. The attribute must still be present, since a missing one
                            // makes GetNamedItem return null and Value throw.
                            XmlNode fileops = doc.SelectSingleNode("Settings/FileOperations");
                            if (fileops.Attributes.GetNamedItem("CreateSub").Value == "1")
                            {
                                EL.Write("Moving " + file1 + " to " + NewDirPath, LogPath);
                                // Once moved, the source is gone, so a duplicated extension entry
                                // later finds the target present and skips it.
                                if (!File.Exists(NewDirPath + "\\" + Path.GetFileName(file1)))
                                {
                                    File.Move(file1, NewDirPath + "\\" + Path.GetFileName(file1));
                                }
                            }
                            else
                            {
                                EL.Write("Moving " + file1 + " to " + NewDirPath, LogPath);
                                if (!File.Exists(NewDirPath + "\\" + Path.GetFileName(file1)))
                                {
                                    File.Move(file1, NewDirPath + "\\" + Path.GetFileName(file1));
                                }


                            }

                        }
                    }

                }
                foreach (string directory in directories)
                {
                    string[] ArryDirs = directory.Split(Path.DirectorySeparatorChar);
                    int Index = ArryDirs.Length - 1;

                    if (directory.Contains("TempDir") == false)
                    {
                        XmlNode fileops = doc.SelectSingleNode("Settings/FileOperations");
                        if (fileops.Attributes.GetNamedItem("DelNone").Value == "0")
                        {
                            EL.Write("Moving " + directory + " to " + ToDirectory, LogPath);
                            // Directory.Move runs only when no folder of that name exists in
                            // ToDirectory; otherwise the source subfolder stays in place while the
                            // message is still logged.
                            if (Directory.Exists(ToDirectory + "\\" + ArryDirs[Index]) == false)
                            {
                                Directory.Move(directory, ToDirectory + "\\" + ArryDirs[Index]);
                            }


                        }
                    }

                    // As in CopyFiles, this branch never acts on a subfolder that the branch above
                    // handled. It merges file by file into an existing target subfolder.
                    if (FromDirectory.Contains("TempDir") == true)
                    {
                        //if too many files go to Temp Dir then just move without checking
                        EL.Write("Moving " + directory + " to " + ToDirectory, LogPath);
                        if (Directory.Exists(ToDirectory + "\\" + ArryDirs[Index]) == false)
                        {
                            Directory.Move(directory, ToDirectory + "\\" + ArryDirs[Index]);
                        }
                        else
                        {
                            string[] files2 = Directory.GetFiles(directory);

                            foreach (string file2 in files2)
                            {
                                if (File.Exists(ToDirectory + "\\" + Path.GetFileName(file2)) == false)
                                {
                                    File.Delete(ToDirectory + "\\" + ArryDirs[Index] + "\\" + Path.GetFileName(file2));
                                    File.Move(file2, ToDirectory + "\\" + ArryDirs[Index] + "\\" + Path.GetFileName(file2));
                                }
                            }
                        }
                    }

                }


            }
        }



        /// <summary>
        /// Recursively copies SourcePath into DestinationPath, creating folders as needed and
        /// passing overwriteexisting to every file copy. It returns true when the source is
        /// missing. An exception stops the remaining work at that level and yields false, while a
        /// failed child only marks the result false and its siblings are still copied. The calls in
        /// this file do not check the result.
        /// </summary>
        public static bool CopyDirectory(string SourcePath, string DestinationPath, bool overwriteexisting)
        {
            bool ret = true;
            try
            {
                // The trailing backslash lets names be appended directly; without it, "C:\a" plus
                // "x.txt" would give "C:\ax.txt".
                SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\";
                DestinationPath = DestinationPath.EndsWith(@"\") ? DestinationPath : DestinationPath + @"\";


                if (Directory.Exists(SourcePath))
                {
                    if (Directory.Exists(DestinationPath) == false)
                        Directory.CreateDirectory(DestinationPath);


                    foreach (string fls in Directory.GetFiles(SourcePath))
                    {
                        FileInfo flinfo = new FileInfo(fls);
                        flinfo.CopyTo(DestinationPath + flinfo.Name, overwriteexisting);
                    }
                    foreach (string drs in Directory.GetDirectories(SourcePath))
                    {
                        // The test is on the full path, so once SourcePath contains "TempDir" no
                        // subfolder below it is copied at all.
                        if (drs.Contains("TempDir") == false)
                        {
                            DirectoryInfo drinfo = new DirectoryInfo(drs);
                            if (CopyDirectory(drs, DestinationPath + drinfo.Name, overwriteexisting) == false)
                                ret = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Deletes top-level files of FromDirectory, keeping .log and .nfo files, and optionally
        /// the sample folders, provided DestinationDirectory exists.
        /// </summary>
        public void DeleteFiles(string FromDirectory, string DestinationDirectory, string SettingsPath, string LogPath, string ExLabel)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(SettingsPath);
            XmlNode fileops = doc.SelectSingleNode("Settings/FileOperations");
            XmlElement Fops = (XmlElement)fileops;
            if (Directory.Exists(DestinationDirectory))
            {



                // Deletion is allowed only when DelNone is not "1" and ExLabel is not exactly
                // "Yes". For example, DelNone "0" with ExLabel "No" allows it, while DelNone "1"
                // forbids it whatever ExLabel says.
                Boolean deleteAllowed = false;
                //if none is checked then we should not delete anything
                if (fileops.Attributes.GetNamedItem("DelNone").Value == "1")
                {
                    EL.Write("Will not remove any files ...", LogPath);
                }
                else
                {
                    if (ExLabel == "Yes")
                    {
                        deleteAllowed = false;
                    }
                    else
                    {
                        deleteAllowed = true;
                    }

                }
                // Source files are considered only when the destination already holds at least one
                // file or folder, so an empty destination leaves the source untouched.
                if (IsDirectoryEmpty(DestinationDirectory) == false)
                {
                    string[] files = Directory.GetFiles(FromDirectory);
                    foreach (string file in files)
                    {

                        try
                        {
                            // The extension test is case-sensitive, so "info.NFO" is not kept.
                            // GC.Collect runs for every such file even when deletion is not
                            // allowed.
                            if (Path.GetExtension(file) != ".log" & Path.GetExtension(file) != ".nfo")
                            {
                                System.GC.Collect();
                                if (deleteAllowed == true)
                                {
                                    EL.Write("Deleting " + file + "...", LogPath);
                                    File.Delete(file);

                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // A file that cannot be deleted is logged, and the loop goes on with
                            // the rest.
                            EL.Write(ex.Message, LogPath);
                        }
                    }

                }


                // GetAttributeNode returns null when DelSample is absent, which makes the Value
                // access throw. The sample step runs only when the value is "1".
                if (Fops.GetAttributeNode("DelSample").Value == "1")
                {
                    //code to delete sample dir
                    if (Directory.Exists(DestinationDirectory + "\\sample"))
                    {
                        if (deleteAllowed == true)
                        {
                            DeleteDirectory(DestinationDirectory + "\\sample");
                        }
                        else
                        {
                            EL.Write("Will not sample folder - Do not delete option is checked.", LogPath);
                        }
                        //when DelNone is checked we don't want to delete anything
                        if (Directory.Exists(FromDirectory + "\\sample"))
                        {
                            // The source sample folder is checked only when a destination sample
                            // folder exists. Its removal depends on DelNone alone, so ExLabel
                            // "Yes" keeps the destination sample but still removes this one.
                            if (fileops.Attributes.GetNamedItem("DelNone").Value != "1")
                            {
                                DeleteDirectory(FromDirectory + "\\sample");
                            }
                            else
                            {
                                EL.Write("Will not remove sample folder - Do not delete option is checked.", LogPath);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Enumeration is lazy and Any stops at the first entry found. A missing path makes the
        /// enumeration throw, which DeleteFiles avoids by checking that the folder exists first.
        /// </summary>
        public bool IsDirectoryEmpty(string path)
        {
            return !System.IO.Directory.EnumerateFileSystemEntries(path).Any();
        }

        /// <summary>
        /// Removes a folder tree depth first. Files get Normal attributes so read-only ones can be
        /// deleted, and subfolders are emptied by recursion. The non-recursive Directory.Delete
        /// comes last and succeeds because the folder is empty by then. A missing folder is a
        /// no-op, and any failure propagates to the caller.
        /// </summary>
        public static void DeleteDirectory(string target_dir)
        {
            if (Directory.Exists(target_dir))
            {

                string[] files = Directory.GetFiles(target_dir);
                string[] dirs = Directory.GetDirectories(target_dir);

                foreach (string file in files)
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }

                foreach (string dir in dirs)
                {
                    DeleteDirectory(dir);
                }

                Directory.Delete(target_dir, false);

            }
        }
    }

}
