/*
 * Drives SettingsWindow in this process and checks the round trip. It loads settings that Harness
 * wrote, edits the controls, clicks Save, then reads the file back through the same readers the
 * processing run uses.
 */
using System.Linq;
using Xunit;

namespace DownSort.Tests
{
    public class SettingsWindowTests
    {
        [Fact]
        public void SavedChangesAreWhatTheProcessingRunReads()
        {
            Harness.Settings(new[] { "Old" }, ("organise", "/srv/old"), ("ExtractTo", "/srv/extract"));
            using (SettingsWindow window = new SettingsWindow())
            {
                // Show raises Load, which fills the boxes from settings.xml; before that they are
                // empty.
                window.Show();
                Assert.Equal("/srv/old", window.TVFolderBox.Text);
                Assert.Equal("Old", window.LabelsBox.Lines[0]);

                window.TVFolderBox.Text = "/srv/tv";
                window.ExtractToBox.Text = "";
                window.DelNoneCheck.Checked = true;
                // The blank line is dropped on save, so "*.srt" becomes the last extension read
                // back.
                window.ExtensionsBox.Lines = window.ExtensionsBox.Lines.Concat(new[] { "", "*.srt" }).ToArray();
                // Replacing the whole text removes "Old", which the "No" answer below confirms.
                window.LabelsBox.Text = "Keep";
                window.SaveButton.PerformClick();
            }

            Functions functions = new Functions();
            Assert.Equal("/srv/tv", functions.GetAttributeNode("organise", Harness.SettingsXmlPath));
            // An emptied folder box is saved as "Default".
            Assert.Equal("Default", functions.GetAttributeNode("ExtractTo", Harness.SettingsXmlPath));
            Assert.Equal("1", functions.GetAttributeNode("DelNone", Harness.SettingsXmlPath));
            Assert.Equal("Yes", functions.ExcludeLabel("keep", Harness.SettingsXmlPath));
            Assert.Equal("No", functions.ExcludeLabel("old", Harness.SettingsXmlPath));
            Assert.Equal("*.srt", ProcessFiles.GetExtensions(Harness.SettingsXmlPath).Cast<string>().Last());
        }
    }
}
