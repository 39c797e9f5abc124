/*
 * Checks how episodes are filed by show and season. The first test runs the whole program with
 * CreateSub and organise set. The second calls OrganizeFiles.MoveFile directly to show which files
 * it refuses to move.
 */
using System;
using System.IO;
using Xunit;

namespace DownSort.Tests
{
    public class TvTests
    {
        [Fact]
        public void EpisodesAreFiledUnderTheShowAndSeason()
        {
            string tv = Harness.Folder("TV");
            Harness.Settings(new string[0], ("CreateSub", "1"), ("organise", tv));
            // One archive yields two episodes. Dots in the show name become spaces in "Some Show",
            // and the season number gives "Season 2".
            string download = Harness.Put(Harness.Folder("Some.Show.S02E05.720p.HDTV.x264"), "episodes.rar");

            string log = Harness.Run(download);

            Assert.Equal(new[] { "Some.Show.S02E05.720p.mkv", "Some.Show.S02E06.720p.mkv" }, Harness.FilesUnder(Path.Combine(tv, "Some Show", "Season 2")));
            // The subfolder made for unpacking is gone once the episodes have been filed.
            Assert.False(Directory.Exists(Path.Combine(download, "Some.Show.S02E05.720p.HDTV.x264")));
            // The log names the folder that the unpacked files really went to.
            Assert.Contains("Some.Show.S02E05.720p.mkv to " + download + "\\Some.Show.S02E05.720p.HDTV.x264" + Environment.NewLine, log);
        }

        [Fact]
        public void MoveFileLeavesOtherFilesAndNeverOverwrites()
        {
            Harness.Settings(new string[0]);
            string tv = Harness.Folder("TV");
            string season = Directory.CreateDirectory(Path.Combine(tv, "Some Show", "Season 2")).FullName;
            File.WriteAllText(Path.Combine(season, "Some.Show.S02E06.mkv"), "old");
            string download = Harness.Folder("Some Show");
            // One name has no season and episode code, one is an .nfo, and one already exists in
            // the season folder.
            string[] names = { "Some.Show.720p.mkv", "Some.Show.S02E05.nfo", "Some.Show.S02E06.mkv" };
            foreach (string name in names)
            {
                File.WriteAllText(Path.Combine(download, name), "new");
            }

            OrganizeFiles organizeFiles = new OrganizeFiles();
            foreach (string name in names)
            {
                organizeFiles.MoveFile(tv, Path.Combine(download, name), download, Path.Combine(download, "Downsort.log"));
            }

            // All three stay in the download, and only the log is added.
            Assert.Equal(new[] { "Downsort.log", "Some.Show.720p.mkv", "Some.Show.S02E05.nfo", "Some.Show.S02E06.mkv" }, Harness.FilesUnder(download));
            // The file already in the season folder keeps its old text.
            Assert.Equal("old", File.ReadAllText(Path.Combine(season, "Some.Show.S02E06.mkv")));
        }
    }
}
