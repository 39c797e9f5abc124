/*
 * Runs the whole program on a download whose name the listing classes as a film, then checks where
 * each file ends up. In one case it is unpacked into a folder named after the download inside the
 * film folder; in another it is kept in place because its label is excluded; in the last it is
 * copied once when there is no archive. Each test writes settings with Harness.Settings before
 * Harness.Run, because Run copies that file beside the exe.
 */
using System.IO;
using Xunit;

namespace DownSort.Tests
{
    public class FilmTests
    {
        // Listed under Movies in stubs/listing.txt, which the stand-in site searches.
        const string Film = "Some.Film.2019.720p.BluRay.x264";

        [Fact]
        public void FilmIsUnpackedIntoItsOwnFolderAndMovedToTheFilmFolder()
        {
            string films = Harness.Folder("Films");
            // Only MoveMovie is changed; every other FileOperations value keeps the default that
            // CheckSettingsDir writes.
            Harness.Settings(new string[0], ("MoveMovie", films));
            string download = Harness.Put(Harness.Folder(Film), "feature.part1.rar", "feature.part2.rar");
            Harness.Put(Path.Combine(download, "Subs"), "extras.rar");
            // The archive under Sample is never unpacked and stays in the download, while the one
            // under Subs ends up in a Subs folder of the film.
            Harness.Put(Path.Combine(download, "Sample"), "episodes.rar");

            Harness.Run(download);

            Assert.Equal(new[] { "Feature.mkv", Path.Combine("Subs", "Extras.idx") }, Harness.FilesUnder(Path.Combine(films, Film)));
            Assert.Equal(new[] { "Downsort.log", Path.Combine("Sample", "episodes.rar") }, Harness.FilesUnder(download));
        }

        [Fact]
        public void AnExcludedLabelKeepsTheArchives()
        {
            Harness.Settings(new[] { "Keep" });
            string download = Harness.Put(Harness.Folder(Film), "feature.part1.rar", "feature.part2.rar");

            // The label is given in lower case against the saved "Keep", so this also shows the
            // label match ignores case.
            Harness.Run(download, "keep");

            Assert.Equal(new[] { "Downsort.log", "feature.part1.rar", "feature.part2.rar", Path.Combine(Film, "Feature.mkv") }, Harness.FilesUnder(download));
        }

        [Fact]
        public void AFilmWithoutArchivesIsCopiedOnceIntoItsOwnFolder()
        {
            Harness.Settings(new string[0]);
            string download = Harness.Folder(Film);
            File.WriteAllText(Path.Combine(download, "Feature.mkv"), "film");

            Harness.Run(download);

            // The original Feature.mkv stays, and one copy lands in a subfolder named after the
            // download, so the file is listed twice.
            Assert.Equal(new[] { "Downsort.log", "Feature.mkv", Path.Combine(Film, "Feature.mkv") }, Harness.FilesUnder(download));
        }
    }
}
