/*
 * Tests the settings dialog's map extraction and how it applies edits. ExtractAllMaps builds a
 * frmSettings with the pak lists from Settings.xml and a chosen game folder, and calls its private
 * extract handler. It returns the DialogCloser, already disposed, so callers can read the captions
 * it collected. The dialog test writes a settings file without a mod folder, then opens the dialog
 * twice to check that only Done keeps what was typed.
 */
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CampaignGenerator;
using Xunit;

namespace CampaignGenerator.Tests
{
    public class SettingsTests
    {
        private static DialogCloser ExtractAllMaps(string gameFolder)
        {
            Settings settings = new Settings(frmMain.xmlPath + "\\Settings.xml");
            DialogCloser closer = new DialogCloser();
            using (frmSettings dialog = new frmSettings("test", false))
            {
                dialog.Mappakfiles = settings.Mappakfiles;
                dialog.Iconpakfiles = settings.Iconpakfiles;
                dialog.txtFolderGame.Text = gameFolder;
                dialog.Show();
                // The click handler is private, so it is invoked by reflection with a null sender
                // and null event args.
                typeof(frmSettings).GetMethod("btnExtractAllMaps_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, null });
                // The closer is disposed before the dialog; callers only read its Captions
                // afterwards.
                closer.Dispose();
            }
            return closer;
        }

        [Fact]
        public void ExtractAllMapsPutsTheMapsAndIconsWhereTheProgramLooksForThem()
        {
            TestGame.Prepare();
            // The extracted sample maps and icons are deleted, so only a working extraction can
            // bring them back.
            Directory.Delete(frmMain.startupPath + "/map/sample", true);
            Directory.Delete(frmMain.startupPath + "/icon", true);

            Assert.Equal(new[] { "Operation Complete" }, ExtractAllMaps(TestGame.GameFolder).Captions);

            MapManager maps = new MapManager(TestGame.MissionFolder + "\\map", TestGame.GameFolder, null);
            maps.LoadMaps(frmMain.xmlPath + "\\Maps.xml");
            Assert.NotEmpty(maps.Maps);
            // Every map listed in Maps.xml must have its file under the startup path.
            foreach (Map map in maps.Maps)
                Assert.True(File.Exists(frmMain.startupPath + "/" + map.MapFilename), map.MapFilename);
            // An icon from the icon paks must load as an image.
            Assert.NotNull(ImageHandler.LoadImage(frmMain.startupPath + "\\icon\\sample_tank_01.dds"));
        }

        /// <summary>
        /// Done keeps what was typed and closing the window drops it; a settings file without a
        /// mod folder still gives a mission folder and opens the dialog.
        /// </summary>
        [Fact]
        public void TheSettingsDialogKeepsEditsOnlyOnDone()
        {
            TestGame.Prepare();
            string file = Path.Combine(frmMain.startupPath, "nomodfolder.xml");
            // Strips the modfolder element from a copy of Settings.xml. The mission folder must
            // still come out as resource\map.
            File.WriteAllText(file, Regex.Replace(File.ReadAllText(frmMain.xmlPath + "/Settings.xml"), "<modfolder>.*</modfolder>", ""));
            Settings settings = new Settings(file);
            Assert.Equal("resource\\map", settings.Missionfolder);
            using (Form owner = new Form())
            {
                // Types into the save folder box and then closes the window without Done, so
                // Savefolder must stay as it was.
                using (new DialogCloser(dialog => { ((frmSettings)dialog).txtFolderSave.Text = "closed"; dialog.Close(); }))
                    settings.settingsDialog(owner, "test");
                Assert.Equal(TestGame.SaveFolder, settings.Savefolder);

                // The same edit followed by Done must be kept.
                using (new DialogCloser(dialog => { ((frmSettings)dialog).txtFolderSave.Text = "done"; CampaignTests.Field<Button>(dialog, "btnDone").PerformClick(); }))
                    settings.settingsDialog(owner, "test");
                Assert.Equal("done", settings.Savefolder);
            }
        }

        [Fact]
        public void ExtractAllMapsFromAGameFolderWithoutPaksSaysFileNotFound()
        {
            string empty = Path.Combine(frmMain.startupPath, "emptygame");
            Directory.CreateDirectory(empty);
            // A folder with no pak files must raise a File Not Found dialog among any others.
            Assert.Contains("File Not Found", ExtractAllMaps(empty).Captions);
        }
    }
}
