/*
 * Sorts downloaded TV episode files into a destination tree of show and season folders, and can
 * search a release-listing site to tell whether a release name is a movie. MoveFile and CopyFile
 * follow the same path: isTVShow requires an SxxExx tag somewhere in the file path, an exact
 * lowercase extension test keeps video types, the show name is cut from the completed-download
 * directory (in CopyFile sometimes from the file path), and SeasonNumber turns the tag into a
 * plain number such as 2. Missing show and season folders are created first, and the transfer is
 * skipped when a file of that name already exists in the target folder. Each message goes to the
 * one shared EL instance's Write together with the caller's LogPath.
 */
using System;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;

namespace DownSort
{
    class OrganizeFiles
    {
        /// <summary>
        /// One instance shared by both transfer methods; every message is passed with the LogPath
        /// given to that call.
        /// </summary>
        ExtractLog EL = new ExtractLog();
        public void MoveFile(string DestinationDirectory, string FileToMove, string CompletedDirectory, string LogPath)
        {
            #region "TV Shows"
            if (isTVShow(FileToMove))
            {
                #region "TV Enabled File Checker"
                // Path.GetExtension keeps the dot and the original case, and == compares
                // ordinally, so .MKV or .Mp4 fails here and the file is skipped.
                if (Path.GetExtension(FileToMove) == ".aaf" || Path.GetExtension(FileToMove) == ".3gp" || //AAF, 3GP
                       Path.GetExtension(FileToMove) == ".gif" || Path.GetExtension(FileToMove) == ".asf" || //GIF, ASF
                       Path.GetExtension(FileToMove) == ".avchd" || Path.GetExtension(FileToMove) == ".avi" || //AVCHD, AVI
                       Path.GetExtension(FileToMove) == ".cam" || Path.GetExtension(FileToMove) == ".flv" || //CAM, FLV
                       Path.GetExtension(FileToMove) == ".m4v" || Path.GetExtension(FileToMove) == ".mkv" || //M4V, MKV
                       Path.GetExtension(FileToMove) == ".mov" || Path.GetExtension(FileToMove) == ".mpeg" || //MOV, MPEG
                       Path.GetExtension(FileToMove) == ".mpg" || Path.GetExtension(FileToMove) == ".mpe" || //MPG, MPE
                       Path.GetExtension(FileToMove) == ".mp4")                                             //MP4
                {
                    var MovedFile = Path.GetFileName(FileToMove);

                    // Everything before the first SxxExx tag is kept: D:\Done\My.Show.S02E05.720p
                    // becomes D:\Done\My.Show., and a directory with no tag stays whole.
                    var CompletedSplit = Regex.Split(CompletedDirectory, @"S[0-9]{2}E[0-9]{2}", RegexOptions.IgnoreCase);
                    // Splitting on backslash and on the platform separator yields the last path
                    // segment whichever of the two the directory uses.
                    var CompletedShowFolder = CompletedSplit[0].Split('\\', Path.DirectorySeparatorChar);
                    // Dots become spaces and Trim drops the one left before the tag, so My.Show.
                    // becomes My Show.
                    var ShowFolder = CompletedShowFolder[CompletedShowFolder.Length - 1].Replace('.', ' ').Trim();
                    // The season comes from the file name alone; if the tag appears only in a
                    // folder of FileToMove, SeasonNumber returns an empty string and the folder
                    // becomes "Season ".
                    var SeasonFolder = SeasonNumber(MovedFile);

                    // The existence checks use the lowercased show name while creation and the
                    // move use it as written; on a case-insensitive file system both name the same
                    // folder.
                    if (Directory.Exists(DestinationDirectory + "\\" + ShowFolder.ToLower()))
                    {
                        if (Directory.Exists(DestinationDirectory + "\\" + ShowFolder.ToLower() + "\\Season " + SeasonFolder))
                        {
                            EL.Write("Copying " + FileToMove + " to " + DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder, LogPath);
                            // When the target already exists the message has still been sent, but
                            // the move is skipped and the source file stays in place.
                            if (!File.Exists(DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + "\\" + MovedFile))
                                File.Move(FileToMove, DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + "\\" + MovedFile);
                        }
                        else
                        {
                            EL.Write("Directory not found:  " + DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + " attempting to create", LogPath);
                            Directory.CreateDirectory(DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder);
                            EL.Write("Copying " + FileToMove + " to " + DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder, LogPath);
                            if (!File.Exists(DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + "\\" + MovedFile))
                                File.Move(FileToMove, DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + "\\" + MovedFile);
                        }
                    }
                    else
                    {
                        EL.Write("Directory not found:  " + DestinationDirectory + "\\" + ShowFolder + " attempting to create", LogPath);
                        // Directory.CreateDirectory also creates any missing parent folders and
                        // does nothing if the folder already exists.
                        Directory.CreateDirectory(DestinationDirectory + "\\" + ShowFolder);
                        EL.Write("Directory not found:  " + DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + " attempting to create", LogPath);
                        Directory.CreateDirectory(DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder);
                        EL.Write("Copying " + FileToMove + " to " + DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder, LogPath);
                        if (!File.Exists(DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + "\\" + MovedFile))
                            File.Move(FileToMove, DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + "\\" + MovedFile);
                    }
                }
                #endregion
            }
            #endregion
        }
        /// <summary>
        /// Same checks, naming and folder creation as MoveFile, but File.Copy leaves the source
        /// file in place.
        /// </summary>
        public void CopyFile(string DestinationDirectory, string FileToMove, string CompletedDirectory, string LogPath)
        {
            #region "TV Shows"
            if (isTVShow(FileToMove))
            {
                #region "TV Enabled File Checker"
                if (Path.GetExtension(FileToMove) == ".aaf" || Path.GetExtension(FileToMove) == ".3gp" || //AAF, 3GP
                       Path.GetExtension(FileToMove) == ".gif" || Path.GetExtension(FileToMove) == ".asf" || //GIF, ASF
                       Path.GetExtension(FileToMove) == ".avchd" || Path.GetExtension(FileToMove) == ".avi" || //AVCHD, AVI
                       Path.GetExtension(FileToMove) == ".cam" || Path.GetExtension(FileToMove) == ".flv" || //CAM, FLV
                       Path.GetExtension(FileToMove) == ".m4v" || Path.GetExtension(FileToMove) == ".mkv" || //M4V, MKV
                       Path.GetExtension(FileToMove) == ".mov" || Path.GetExtension(FileToMove) == ".mpeg" || //MOV, MPEG
                       Path.GetExtension(FileToMove) == ".mpg" || Path.GetExtension(FileToMove) == ".mpe" || //MPG, MPE
                       Path.GetExtension(FileToMove) == ".mp4")                                             //MP4
                {
                    var MovedFile = Path.GetFileName(FileToMove);

                    string[] CompletedSplit;
                    // The pattern is case-sensitive and needs a dot on both sides, so
                    // Show.S02.720p matches while Show.S02E05.720p does not. Such a directory name
                    // has no SxxExx tag to split on, so the show name is cut from FileToMove
                    // instead: D:\Done\Show.S02.720p\Show.S02E05.mkv splits to
                    // D:\Done\Show.S02.720p\Show., whose last segment gives Show.
                    if (Regex.Match(CompletedDirectory, @"\.S[0-9]{2}\.").Success)
                        CompletedSplit = Regex.Split(FileToMove, @"S[0-9]{2}E[0-9]{2}", RegexOptions.IgnoreCase);
                    else
                        CompletedSplit = Regex.Split(CompletedDirectory, @"S[0-9]{2}E[0-9]{2}", RegexOptions.IgnoreCase);

                    var CompletedShowFolder = CompletedSplit[0].Split('\\', Path.DirectorySeparatorChar);
                    var ShowFolder = CompletedShowFolder[CompletedShowFolder.Length - 1].Replace('.', ' ').Trim();
                    var SeasonFolder = SeasonNumber(MovedFile);

                    if (Directory.Exists(DestinationDirectory + "\\" + ShowFolder.ToLower()))
                    {
                        if (Directory.Exists(DestinationDirectory + "\\" + ShowFolder.ToLower() + "\\Season " + SeasonFolder))
                        {
                            EL.Write("Copying " + FileToMove + " to " + DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder, LogPath);
                            if (!File.Exists(DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + "\\" + MovedFile))
                                File.Copy(FileToMove, DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + "\\" + MovedFile);
                        }
                        else
                        {
                            EL.Write("Directory not found:  " + DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + " attempting to create", LogPath);
                            Directory.CreateDirectory(DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder);
                            EL.Write("Copying " + FileToMove + " to " + DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder, LogPath);
                            if (!File.Exists(DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + "\\" + MovedFile))
                                File.Copy(FileToMove, DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + "\\" + MovedFile);
                        }
                    }
                    else
                    {
                        EL.Write("Directory not found:  " + DestinationDirectory + "\\" + ShowFolder + " attempting to create", LogPath);
                        Directory.CreateDirectory(DestinationDirectory + "\\" + ShowFolder);
                        EL.Write("Directory not found:  " + DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + " attempting to create", LogPath);
                        Directory.CreateDirectory(DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder);
                        EL.Write("Copying " + FileToMove + " to " + DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder, LogPath);
                        if (!File.Exists(DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + "\\" + MovedFile))
                            File.Copy(FileToMove, DestinationDirectory + "\\" + ShowFolder + "\\Season " + SeasonFolder + "\\" + MovedFile);
                    }
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Trace for My.Show.S02E05.mkv: the match is S02E05, splitting on E gives S02, removing S
        /// gives 02, and stripping zeros gives 2. With no match, Groups[0].Value is empty and every
        /// step keeps the empty string, so "" is returned.
        /// </summary>
        private string SeasonNumber(string FileName)
        {
            Match FileSeason = Regex.Match(FileName, @"S[0-9]{2}E[0-9]{2}", RegexOptions.IgnoreCase);
            string ss = FileSeason.Groups[0].Value;
            var splitter = Regex.Split(ss, "E", RegexOptions.IgnoreCase);
            var s = splitter[0];
            string CleanSeason = Regex.Replace(s, "S", "", RegexOptions.IgnoreCase);
            // "S10" keeps "10", and "S00" keeps "0".
            return RemoveLeadingZeros(CleanSeason);
        }

        /// <summary>
        /// Strips leading '0's but keeps the last character, so "00" gives "0". An empty input
        /// is returned unchanged.
        /// </summary>
        protected string RemoveLeadingZeros(string s)
        {
            if (s.Length == 0) return s;
            int index = 0;
            // The loop stops before the last character, so at least one character always remains:
            // "020" gives index 1 and returns "20".
            for (int i = 0; i < s.Length - 1; i++)
            {
                if (s[i] == '0')
                    index++;
                else break;
            }
            return s.Substring(index);
        }  

        /// <summary>
        /// Matches anywhere in the string, including folder names in a path. Each part needs
        /// exactly two digits, so S2E5 fails, while S02E055 passes on its first six characters.
        /// </summary>
        public bool isTVShow(string FileName)
        {
            var isShow = false;
            Match mTVShow = Regex.Match(FileName, @"S[0-9]{2}E[0-9]{2}", RegexOptions.IgnoreCase);
            if (mTVShow.Success)
            {
                isShow = true;
            }
            return isShow;
        }

        /// <summary>
        /// Searches the site for CompletedDirectory and returns true when the result page holds the
        /// Movies category link for any listed post. The request is synchronous, and a failed
        /// request makes GetResponse throw, so no value is returned.
        /// </summary>
        public bool isMovie(string CompletedDirectory)
        {
            var isMovie = false;
            // The name is escaped, so characters such as '&' or '#' in it reach the search as
            // they are.
            string url = "http://www.rlslog.net/?s=" + Uri.EscapeDataString(CompletedDirectory) + "&sbutt=Go"; //Site to search

            string responseFromServer = ""; 

            // For an http URL this creates an HTTP request that sends a GET by default.
            WebRequest request = WebRequest.Create(url); //Create WebRequest
            WebResponse response = request.GetResponse(); //Create Response

            using (StreamReader reader = new StreamReader(response.GetResponseStream())) //Create Reader
            {
                responseFromServer = reader.ReadToEnd(); //Set Reader responseFromServer
                reader.Close();
            }
            // The long string is used as a regular expression, so each '.' in it matches any
            // character. None of its other characters are special, so the rest must appear exactly
            // as written, ignoring case.
            Match mMovie = Regex.Match(responseFromServer, "<a href=\"http://www.rlslog.net/category/movies/\" title=\"View all posts in Movies\" rel=\"category tag\">Movies</a>", RegexOptions.IgnoreCase);
            if (mMovie.Success)
            {
                isMovie = true;
            }
            else
            {
                isMovie = false;
            }
            return isMovie;
        }

    }
}
