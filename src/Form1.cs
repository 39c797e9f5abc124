/*
 * Runs one sorting pass over a completed download folder given on the command line, then exits.
 * With no argument it opens the settings window instead. The pass makes sure the settings file
 * exists, reads the destination, TV and movie folders from it, and extracts any rar set through
 * Functions.ExtractFiles into a TempDir. After a successful extraction it cleans up the source,
 * moves the results out of TempDir and deletes it. When nothing was extracted it copies the files
 * instead. Any exception stops the pass, writes one error entry to Downsort.log in the download
 * folder, and exits.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

namespace DownSort
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Returning true means the form does not take focus when it appears, which goes with the
        /// zero opacity set in the designer.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }
        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// arguments[0] is the executable path, arguments[1] is the download folder, and the
        /// optional arguments[2] is a label that is later matched against the Labels entries in the
        /// settings. Each helper is created once and reused for the whole pass.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            ExtractLog El = new ExtractLog();
            Functions DSFunction = new Functions();
            CheckFiles chkfile = new CheckFiles();
            OrganizeFiles organisefile = new OrganizeFiles();
            ProcessFiles processfile = new ProcessFiles();
            string excludelabel = "Default";
            string[] arguments = Environment.GetCommandLineArgs();

            if (arguments.Length > 1)
            {
                // Without a third argument the label stays "Default", and that is lower-cased and
                // looked up like any other label.
                if (arguments.Length >= 3)
                {
                    excludelabel = arguments[2] ?? "";
                }

                string SettingsLocation = Application.StartupPath + @"\Settings\" ;
                string SettingsXmlPath = Application.StartupPath + @"\Settings\settings.xml";
                // This has to come before any settings read, because the readers dereference
                // attributes without a null check.
                chkfile.CheckSettingsDir(SettingsLocation, SettingsXmlPath);
                // The destination is the ExtractTo setting, or the download folder itself when
                // ExtractTo is "Default". For example, with C:\Downloads\Show and ExtractTo set to
                // D:\Sorted, extraction goes under D:\Sorted.
                string destinationFolder = DSFunction.GetFolder("DestinationFolder", arguments[1] ?? "", SettingsXmlPath);

                string TVFolder = DSFunction.GetAttributeNode("organise", SettingsXmlPath);
                string MovieFolder = DSFunction.GetAttributeNode("MoveMovie", SettingsXmlPath);

                // The log sits inside the download folder being processed, so each download gets
                // its own Downsort.log.
                string LogFileLocation = arguments[1] + @"\" + "Downsort.log";
                // The stack drives the depth-first walk of subfolders in the non-movie branch
                // below. It starts with the download folder itself.
                Stack<string> items = new Stack<string>();
                bool extracted = false;

                try
                {
                    items.Push(arguments[1]);


                    El.Write("-------:: Starting to process " + DSFunction.GetDirectoryName(arguments[1]) + " ::-------\r\n", LogFileLocation);
                    // The test is made on the last path segment only. The movie branch keeps the
                    // download's folder name under the destination and mirrors each top-level
                    // subfolder below it.
                    if (organisefile.isMovie(DSFunction.GetDirectoryName(arguments[1])))
                    {

                        string[] getsubdir;
                        getsubdir = Directory.GetDirectories(arguments[1]);
                        // The extraction target is destination plus the download's own name. For
                        // C:\Downloads\Film with destination D:\Sorted, the archive is unpacked
                        // into D:\Sorted\Film\TempDir.
                        extracted = DSFunction.ExtractFiles(destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]), arguments[1], SettingsXmlPath, LogFileLocation);

                        if (extracted)
                        {
                            // The order matters: source files are deleted first, then extracted
                            // files are moved up out of TempDir, and then the remaining contents
                            // of the download's same-named inner folder are moved across. The
                            // label lookup returns "Yes", "No" or "Default", and DeleteFiles
                            // receives that result.
                            processfile.DeleteFiles(arguments[1], destinationFolder, SettingsXmlPath, LogFileLocation, DSFunction.ExcludeLabel(excludelabel.ToLower(), SettingsXmlPath));
                            processfile.MoveFiles(destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]) + @"\TempDir", destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]), SettingsXmlPath, LogFileLocation);
                            processfile.MoveFiles(arguments[1] + @"\" + DSFunction.GetDirectoryName(arguments[1]), destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]), SettingsXmlPath, LogFileLocation);
                        }
                        else
                        {
                            // When no rar set was found or extraction failed, the files are
                            // copied, so the source folder stays intact.
                            processfile.CopyFiles(arguments[1], destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]), SettingsXmlPath, LogFileLocation);
                        }
                        
                        // TempDir is removed in both outcomes, because the copy path never fills
                        // it.
                        ProcessFiles.DeleteDirectory(destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]) + @"\TempDir");

                        // The subfolder list was taken before extraction, so folders created
                        // during this pass are not visited. Sample folders are skipped, and every
                        // other subfolder gets the same extract-or-copy handling under
                        // destination\download\subfolder.
                        foreach (string Dir in getsubdir)
                        {
                            if (DSFunction.GetDirectoryName(Dir) != "Sample")
                            {
                                extracted = DSFunction.ExtractFiles(destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]) + @"\" + DSFunction.GetDirectoryName(Dir), Dir, SettingsXmlPath, LogFileLocation);
                                if (extracted)
                                {
                                    processfile.DeleteFiles(arguments[1] + @"\" + DSFunction.GetDirectoryName(Dir), destinationFolder, SettingsXmlPath, LogFileLocation, DSFunction.ExcludeLabel(excludelabel.ToLower(), SettingsXmlPath));
                                    processfile.MoveFiles(destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]) + @"\" + DSFunction.GetDirectoryName(Dir) + @"\TempDir", destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]) + @"\" + DSFunction.GetDirectoryName(Dir), SettingsXmlPath, LogFileLocation);
                                    processfile.MoveFiles(arguments[1] + @"\" + DSFunction.GetDirectoryName(Dir), destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]) + @"\" + DSFunction.GetDirectoryName(Dir), SettingsXmlPath, LogFileLocation);
                                }
                                else
                                {
                                    processfile.CopyFiles(arguments[1] + @"\" + DSFunction.GetDirectoryName(Dir), destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]) + @"\" + DSFunction.GetDirectoryName(Dir), SettingsXmlPath, LogFileLocation);
                                }
                                ProcessFiles.DeleteDirectory(destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]) + @"\" + DSFunction.GetDirectoryName(Dir) + @"\TempDir");
                            }
                        }

                        //Move the completed folder
                        if (MovieFolder != "Default")
                        {
                            // Directory.Move relocates the finished folder as a whole, and it
                            // throws if a folder of that name already exists under MovieFolder.
                            // Like any other exception, that ends the pass.
                            Directory.Move(destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]), MovieFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]));
                        }
                    }
                    else
                    {
                        // A CreateSub value other than "0" gives the download its own folder under
                        // the destination. After TV organising, that per-download folder is
                        // deleted, because OrganiseTV has moved or copied the episodes out of it.
                        if (DSFunction.GetAttributeNode("CreateSub", SettingsXmlPath) != "0")
                        {
                            extracted = DSFunction.ExtractFiles(destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]), arguments[1], SettingsXmlPath, LogFileLocation);
                            if (extracted)
                            {
                                processfile.DeleteFiles(arguments[1], destinationFolder, SettingsXmlPath, LogFileLocation, DSFunction.ExcludeLabel(excludelabel.ToLower(), SettingsXmlPath));
                                processfile.MoveFiles(destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]) + @"\TempDir", destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]), SettingsXmlPath, LogFileLocation);
                                ProcessFiles.DeleteDirectory(destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]) + @"\TempDir");
                            }
                            else
                            {
                                processfile.CopyFiles(arguments[1], destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]), SettingsXmlPath, LogFileLocation);
                            }

                            if (TVFolder != "Default")
                            {
                                DSFunction.OrganiseTV(TVFolder, SettingsXmlPath, arguments[1], destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]), extracted, LogFileLocation);
                                ProcessFiles.DeleteDirectory(destinationFolder + @"\" + DSFunction.GetDirectoryName(arguments[1]));
                            }



                        }
                        else
                        {
                            // With CreateSub at "0", files land directly in the destination
                            // folder, so TempDir and later TV organising work at that level.
                            extracted = DSFunction.ExtractFiles(destinationFolder, arguments[1], SettingsXmlPath, LogFileLocation);
                            if (extracted)
                            {
                                processfile.DeleteFiles(arguments[1], destinationFolder, SettingsXmlPath, LogFileLocation, DSFunction.ExcludeLabel(excludelabel.ToLower(), SettingsXmlPath));
                                processfile.MoveFiles(destinationFolder + @"\TempDir", destinationFolder, SettingsXmlPath, LogFileLocation);
                                ProcessFiles.DeleteDirectory(destinationFolder + @"\TempDir");
                            }

                            if (TVFolder != "Default")
                            {
                                DSFunction.OrganiseTV(TVFolder, SettingsXmlPath, arguments[1], destinationFolder, extracted, LogFileLocation);
                            }

                        }



                        // This is an iterative depth-first walk: each popped folder's subfolders
                        // are processed and may be pushed in turn. Sample and TempDir folders are
                        // not processed, but they can still be pushed.
                        while (items.Count > 0)
                        {
                            string path = items.Pop();
                            string[] entries = Directory.GetDirectories(path);
                            string name;


                            foreach (string Dir in entries)
                            {
                                if (DSFunction.GetDirectoryName(Dir) != "Sample")
                                {
                                    name = DSFunction.GetDirectoryName(Dir);
                                    // TempDir folders hold extraction output, not downloads.
                                    if (name != "TempDir")
                                    {
                                        // The setting is reread from the file for every subfolder.
                                        // Each subfolder is handled like a top-level download,
                                        // using only its own last path segment for the destination
                                        // name.
                                        if (DSFunction.GetAttributeNode("CreateSub", SettingsXmlPath) != "0")
                                        {
                                            extracted = DSFunction.ExtractFiles(destinationFolder + @"\" + DSFunction.GetDirectoryName(Dir), Dir, SettingsXmlPath, LogFileLocation);
                                            if (extracted)
                                            {
                                                // The subfolder is passed as both source and
                                                // destination, unlike the top-level calls, which
                                                // pass destinationFolder.
                                                processfile.DeleteFiles(Dir, Dir, SettingsXmlPath, LogFileLocation, DSFunction.ExcludeLabel(excludelabel.ToLower(), SettingsXmlPath));
                                                processfile.MoveFiles(destinationFolder + @"\" + DSFunction.GetDirectoryName(Dir) + @"\TempDir", destinationFolder + @"\" + DSFunction.GetDirectoryName(Dir), SettingsXmlPath, LogFileLocation);
                                                ProcessFiles.DeleteDirectory(destinationFolder + @"\" + DSFunction.GetDirectoryName(Dir) + @"\TempDir");
                                            }

                                            if (TVFolder != "Default")
                                            {
                                                DSFunction.OrganiseTV(TVFolder, SettingsXmlPath, destinationFolder + @"\" + DSFunction.GetDirectoryName(Dir), destinationFolder + @"\" + DSFunction.GetDirectoryName(Dir), extracted, LogFileLocation);
                                                ProcessFiles.DeleteDirectory(destinationFolder + @"\" + DSFunction.GetDirectoryName(Dir));
                                            }

                                        }
                                        else
                                        {
                                            extracted = DSFunction.ExtractFiles(Dir, Dir, SettingsXmlPath, LogFileLocation);
                                            if (extracted)
                                            {
                                                processfile.DeleteFiles(Dir, Dir, SettingsXmlPath, LogFileLocation, DSFunction.ExcludeLabel(excludelabel.ToLower(), SettingsXmlPath));
                                                processfile.MoveFiles(Dir + @"\TempDir", Dir, SettingsXmlPath, LogFileLocation);
                                                ProcessFiles.DeleteDirectory(Dir + @"\TempDir");
                                            }


                                            if (TVFolder != "Default")
                                            {
                                                // Only the subfolder's name is passed as
                                                // CompletedFolder. OrganiseTV uses that string for
                                                // its Sample check and hands it on to the move or
                                                // copy.
                                                DSFunction.OrganiseTV(TVFolder, SettingsXmlPath, DSFunction.GetDirectoryName(Dir), Dir, extracted, LogFileLocation);
                                            }

                                        }
                                    }
                                }

                                // Path.GetDirectoryName returns Dir's parent path rather than its
                                // last segment. The test therefore compares that parent against
                                // "TempDir" and against the parent of the download folder, and
                                // pushes Dir when it matches neither.
                                if ((Path.GetDirectoryName(Dir) != "TempDir") & (Path.GetDirectoryName(Dir) != Path.GetDirectoryName(arguments[1])))
                                {
                                    items.Push(Dir);
                                }
                            }



                        }



                    }

                    // The completion entry is written only when every step above finished without
                    // throwing.
                    El.Write("-------:: " + "Completed!" + " ::-------\r\n", LogFileLocation);
                    Application.Exit();
                }
                catch (Exception ex)
                {
                    // The error path rebuilds the log path from arguments[1], so the entry goes to
                    // the same Downsort.log. Anything left half-moved or half-extracted stays as
                    // it is.
                    El.Write("Error Encountered: " + ex.Message + "\r\n-----------------------------------------------\r\n", arguments[1] + @"\" + "Downsort.log");
                    Application.Exit();
                }

            }
            else
            {
                // With no command-line argument the form stays invisible and the settings window
                // is shown, and the application keeps running until that window closes it.
                SettingsWindow settingsWindow = new SettingsWindow();
                this.Opacity = 0;
                settingsWindow.Show();
            }
        }
    }
}
