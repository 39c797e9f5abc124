/*
 * Covers unpacking and the settings file it relies on. Full runs unpack a split archive and delete
 * its volumes, fall back when ExtractTo cannot be made, and copy a folder that has no archive.
 * Direct calls check how GetRarFile picks a volume, how CheckSettingsDir writes or fills in
 * settings.xml, and when DeleteFiles spares archives.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace DownSort.Tests
{
    public class UnpackTests
    {
        [Fact]
        public void FinishedDownloadIsUnpackedAndItsArchivesRemoved()
        {
            Harness.Settings(new string[0]);
            string download = Harness.Put(Harness.Folder("Plain.Download"), "feature.part1.rar", "feature.part2.rar");
            // The archive in Extras is unpacked where it lies, giving Extras/Extras.idx, and is
            // then removed.
            Harness.Put(Path.Combine(download, "Extras"), "extras.rar");
            // A file that is not an archive must survive both the unpacking and the deletion.
            File.WriteAllText(Path.Combine(download, "Plain.Download.nfo"), "info");

            string log = Harness.Run(download);

            Assert.Equal(new[] { "Downsort.log", Path.Combine("Extras", "Extras.idx"), "Feature.mkv", "Plain.Download.nfo" }, Harness.FilesUnder(download));
            // The byte count checks what was unpacked, not only that the file name exists.
            Assert.Equal(2048, new FileInfo(Path.Combine(download, "Feature.mkv")).Length);
            // Each step is matched as a substring of the log, so the order of steps is not
            // checked.
            foreach (string step in new[] { "Starting to process Plain.Download", "Successfully Extracted", "Deleting", "Moving", "Completed!" })
            {
                Assert.Contains(step, log);
            }
        }

        [Fact]
        public void AnExtractToThatCannotBeMadeFallsBackToTheDownloadFolder()
        {
            // A folder cannot be created below a file, so this ExtractTo can never be made.
            string blocker = Path.Combine(Harness.Folder("Blocker"), "a-file");
            File.WriteAllText(blocker, "");
            Harness.Settings(new string[0], ("ExtractTo", Path.Combine(blocker, "Extracted")));
            string download = Harness.Put(Harness.Folder("Plain.Download"), "feature.part1.rar", "feature.part2.rar");

            string log = Harness.Run(download);

            // With ExtractTo unusable, the files go to TempDir inside the download instead.
            Assert.Contains(Path.Combine("TempDir", "Feature.mkv"), Harness.FilesUnder(download));
            // The fallback must not count as an error, and the run must still reach "Completed!".
            Assert.DoesNotContain("Error Encountered", log);
            Assert.Contains("Completed!", log);
        }

        [Fact]
        public void FolderWithoutArchiveIsCopiedNotUnpacked()
        {
            string extractTo = Harness.Folder("Extracted");
            // With CreateSub on, the copy lands in a folder named after the download, inside
            // ExtractTo.
            Harness.Settings(new string[0], ("CreateSub", "1"), ("ExtractTo", extractTo));
            string download = Harness.Folder("No.Archive");
            File.WriteAllText(Path.Combine(download, "Feature.mkv"), "film");

            string log = Harness.Run(download);

            // The source file stays, so it was copied rather than moved.
            Assert.Equal(new[] { "Downsort.log", "Feature.mkv" }, Harness.FilesUnder(download));
            Assert.Equal(new[] { Path.Combine("No.Archive", "Feature.mkv") }, Harness.FilesUnder(extractTo));
            Assert.Contains("No supported rar files found", log);
        }

        [Fact]
        public void GetRarFilePicksTheFirstVolumeOrAPlainRar()
        {
            Functions functions = new Functions();
            string volumes = Harness.Folder("Volumes");
            // The volumes are written out of order, so the choice cannot depend on the order of
            // the directory listing.
            foreach (string name in new[] { "a.part02.rar", "a.part01.rar", "a.part03.rar" })
            {
                // The files are empty, so the choice rests on their names alone.
                File.WriteAllText(Path.Combine(volumes, name), "");
            }
            string plain = Harness.Put(Harness.Folder("Plain"), "extras.rar");
            string capitals = Harness.Folder("Capitals");
            foreach (string name in new[] { "B.Part2.rar", "B.Part1.rar" })
            {
                File.WriteAllText(Path.Combine(capitals, name), "");
            }

            Assert.Equal(Path.Combine(volumes, "a.part01.rar"), functions.GetRarFile(volumes));
            Assert.Equal(Path.Combine(plain, "extras.rar"), functions.GetRarFile(plain));
            // Capitalised "Part" and a single-digit number are also recognised as the first
            // volume.
            Assert.Equal(Path.Combine(capitals, "B.Part1.rar"), functions.GetRarFile(capitals));
        }

        [Fact]
        public void CheckSettingsDirWritesTheDefaultsWhenTheFileIsMissing()
        {
            // A fresh folder that has no settings.xml yet.
            string folder = Harness.Folder("Settings");
            string path = Path.Combine(folder, "settings.xml");

            new CheckFiles().CheckSettingsDir(folder, path);

            Functions functions = new Functions();
            Assert.Equal("Default", functions.GetAttributeNode("ExtractTo", path));
            Assert.Equal("Default", functions.GetAttributeNode("organise", path));
            Assert.Equal("0", functions.GetAttributeNode("CreateSub", path));
            Assert.Equal("0", functions.GetAttributeNode("DelNone", path));
            Assert.Contains("*.mkv", ProcessFiles.GetExtensions(path).Cast<string>());
        }

        [Fact]
        public void CheckSettingsDirAddsAMissingKeyToAnOlderFile()
        {
            string folder = Harness.Folder("Settings");
            string path = Path.Combine(folder, "settings.xml");
            // An older file that lacks the MoveMovie and CreateLog keys.
            File.WriteAllText(path, "<Settings><Extensions ext=\"*.avi\" /><FileOperations DelSample=\"1\" organise=\"/srv/tv\" ExtractTo=\"Default\" CreateSub=\"1\" DelNone=\"0\" /></Settings>");

            new CheckFiles().CheckSettingsDir(folder, path);

            Functions functions = new Functions();
            Assert.Equal("Default", functions.GetAttributeNode("MoveMovie", path));
            // Missing keys are added with their defaults, "Default" and "1", while keys already
            // present keep their values.
            Assert.Contains("CreateLog=\"1\"", File.ReadAllText(path));
            Assert.Equal("/srv/tv", functions.GetAttributeNode("organise", path));
            Assert.Equal("1", functions.GetAttributeNode("CreateSub", path));
            // Extensions already in the file are not topped up with the default list.
            Assert.Equal(new[] { "*.avi" }, ProcessFiles.GetExtensions(path).ToArray());
        }

        /// <summary>
        /// The archive is kept when DelNone is "1" or the label is excluded ("Yes"), and is deleted
        /// only when neither holds.
        /// </summary>
        [Theory]
        [InlineData("1", "No", true)]
        [InlineData("0", "Yes", true)]
        [InlineData("0", "No", false)]
        public void DeleteFilesSparesTheArchivesWhenDelNoneIsSetOrTheLabelIsExcluded(string delNone, string excluded, bool kept)
        {
            Harness.Settings(new string[0], ("DelNone", delNone));
            string download = Harness.Put(Harness.Folder("Download"), "extras.rar");

            // The last argument takes the "Yes" or "No" answer that ExcludeLabel returns.
            new ProcessFiles().DeleteFiles(download, download, Harness.SettingsXmlPath, Path.Combine(download, "Downsort.log"), excluded);

            Assert.Equal(kept, File.Exists(Path.Combine(download, "extras.rar")));
        }
    }
}
