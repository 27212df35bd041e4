/*
 * Drives the map editor and the operation editor forms directly, each built over maps loaded from
 * Maps.xml, with nations from Nations.xml for operations. The map editor tests set region,
 * category and season through the form's private controls. They check what Save writes back to
 * Maps.xml and that these controls do nothing until a map is chosen. The operation editor test
 * creates an operation, with its dialogs filled in by Answer, then reads the file back and reopens
 * it in a fresh editor. Files the tests change are restored or deleted in finally blocks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CampaignGenerator;
using Xunit;

namespace CampaignGenerator.Tests
{
    public class EditorTests
    {
        private static MapManager LoadMaps()
        {
            // Each call reads Maps.xml afresh, so a later call sees what the editor saved.
            MapManager maps = new MapManager(TestGame.MissionFolder + "\\map", TestGame.GameFolder, null);
            maps.LoadMaps(frmMain.xmlPath + "\\Maps.xml");
            return maps;
        }

        private static List<Nation> LoadNations()
        {
            List<Nation> nations = new List<Nation>();
            FileHandlerXML reader = new FileHandlerXML(frmMain.xmlPath + "\\Nations.xml");
            reader.ReadXML();
            // GetNations fills the list from the XML that ReadXML has loaded.
            reader.GetNations(nations);
            return nations;
        }

        [Fact]
        public void MapEditorKeepsARegionAcrossEdgesAndMapsAndSavesTheEdits()
        {
            TestGame.Prepare();
            string xml = File.ReadAllText(frmMain.xmlPath + "/Maps.xml");
            MapManager maps = LoadMaps();
            // Picks a category different from map 0's current one while staying in 1 to 6: 3 gives
            // 4, and 6 gives 6 % 6 + 1 = 1.
            int category = maps.Maps[0].Category % 6 + 1;
            try
            {
                using (DialogCloser closer = new DialogCloser())
                using (frmMapEditor editor = new frmMapEditor(maps, TestGame.GameFolder))
                {
                    editor.Show();
                    ComboBox map = CampaignTests.Field<ComboBox>(editor, "cboSelectMap");
                    CheckedListBox regions = CampaignTests.Field<CheckedListBox>(editor, "lstRegion");
                    map.SelectedIndex = 0;
                    // Edge 1 of map 0 is selected, then map 1, then map 0 again. After all that,
                    // the checked regions must still be only Western Europe.
                    CampaignTests.Field<ListBox>(editor, "lstEdge").SelectedIndex = 1;
                    map.SelectedIndex = 1;
                    map.SelectedIndex = 0;
                    Assert.Equal(new object[] { "Western Europe" }, regions.CheckedItems.Cast<object>());

                    // The category combo is indexed from 0, so category 1 is index 0.
                    CampaignTests.Field<ComboBox>(editor, "cboCategory").SelectedIndex = category - 1;
                    regions.SetItemChecked(1, true);
                    regions.SelectedIndex = 1;
                    CampaignTests.Field<ComboBox>(editor, "cboSeason").SelectedIndex = 0;
                    CampaignTests.Field<Button>(editor, "btnSave").PerformClick();
                    // Pending messages are processed before the closer's captions are read.
                    Application.DoEvents();
                    Assert.Equal(new[] { "Save Successful" }, closer.Captions);
                }
                Map saved = LoadMaps().Maps[0];
                Assert.Equal(category, saved.Category);
                // With region 1 also checked, the regions are saved as "1,2", and season index 0
                // is saved as 1.
                Assert.Equal("1,2", saved.Region);
                Assert.Equal(1, saved.Season);
            }
            finally
            {
                // Puts back the Maps.xml text read at the start, whether or not the asserts
                // passed.
                File.WriteAllText(frmMain.xmlPath + "/Maps.xml", xml);
            }
        }

        /// <summary>
        /// Category, season, regions and Save do nothing before a map is chosen, and a map whose
        /// minimap is missing shows the placeholder, where no zone can be dragged.
        /// </summary>
        [Fact]
        public void MapEditorWaitsForAMapAndDragsOnlyOnItsMinimap()
        {
            TestGame.Prepare();
            MapManager maps = LoadMaps();
            Map missing = maps.Maps[2];
            // Only the in-memory map is changed: its map file path points at a folder that does
            // not exist.
            missing.MapFilename = "map/sample/none/map";
            using (DialogCloser closer = new DialogCloser())
            using (frmMapEditor editor = new frmMapEditor(maps, TestGame.GameFolder))
            {
                editor.Show();
                CheckedListBox regions = CampaignTests.Field<CheckedListBox>(editor, "lstRegion");
                // With no map chosen yet, changing category, season and regions and pressing Save
                // must raise no dialog at all.
                CampaignTests.Field<ComboBox>(editor, "cboCategory").SelectedIndex = 0;
                CampaignTests.Field<ComboBox>(editor, "cboSeason").SelectedIndex = 0;
                regions.SetItemChecked(1, true);
                regions.SelectedIndex = 1;
                CampaignTests.Field<Button>(editor, "btnSave").PerformClick();
                Application.DoEvents();
                Assert.Empty(closer.Captions);

                CampaignTests.Field<ComboBox>(editor, "cboSelectMap").SelectedItem = missing.MapFilename;
                // The map without a minimap must leave picMission disabled, so no zone drag can
                // start on the placeholder.
                Assert.False(CampaignTests.Field<Control>(editor, "picMission").Enabled);
            }
        }

        [Fact]
        public void OperationEditorSavesANewOperationThatLoadsBackAndReopens()
        {
            TestGame.Prepare();
            MapManager maps = LoadMaps();
            List<Nation> nations = LoadNations();
            string file = frmMain.startupPath + "/operations/editor_test.xml";
            // Removes a file left by an earlier run before the editor saves a new one.
            File.Delete(file);
            try
            {
                // Answer fills in each dialog the editor opens during New Operation and Save.
                using (DialogCloser closer = new DialogCloser(Answer))
                using (frmOperationEditor editor = new frmOperationEditor(maps, nations))
                {
                    editor.Show();
                    CampaignTests.Field<Button>(editor, "btnNewOperation").PerformClick();
                    CampaignTests.Field<TextBox>(editor, "txtName").Text = "Editor Test";
                    CampaignTests.Field<ListBox>(editor, "lstPlayerNation").SelectedIndex = 0;
                    CampaignTests.Field<ListBox>(editor, "lstComputerNation").SelectedIndex = 2;
                    CampaignTests.Field<Button>(editor, "btnSave").PerformClick();
                }

                FileHandlerXML reader = new FileHandlerXML(file);
                Assert.True(reader.ReadXML());
                OperationTemplate template = reader.ReadOperations(maps);
                Assert.Equal("Editor Test", template.Name);
                // The 2 by 3 grid that Answer enters gives 6 map thumbnails.
                Assert.Equal(6, template.Mapthumbnails.Count);
                // Player nation index 0 is stored as 0, and computer nation index 2 as the Id of
                // nations[1].
                Assert.Equal(new List<int> { 0, nations[1].Id }, template.PlayerNations);

                using (frmOperationEditor editor = new frmOperationEditor(maps, nations))
                {
                    editor.Show();
                    ComboBox operations = CampaignTests.Field<ComboBox>(editor, "cboSelectOperation");
                    // The operation combo lists full paths, so the file is looked up by its full
                    // path.
                    operations.SelectedIndex = operations.Items.IndexOf(Path.GetFullPath(file));
                    Assert.Equal("Editor Test", CampaignTests.Field<TextBox>(editor, "txtName").Text);
                    Assert.Equal(0, CampaignTests.Field<ListBox>(editor, "lstPlayerNation").SelectedIndex);
                    Assert.Equal(2, CampaignTests.Field<ListBox>(editor, "lstComputerNation").SelectedIndex);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Answers every dialog with OK after filling in the two kinds it knows. The new-operation
        /// dialog gets 2 rows and 3 columns, and the text box gets editor_test, the name the test
        /// then expects as editor_test.xml.
        /// </summary>
        private static void Answer(Form dialog)
        {
            frmNewOperation size = dialog as frmNewOperation;
            if (size != null)
            {
                size.numRows.Value = 2;
                size.numCols.Value = 3;
            }
            frmTextBox name = dialog as frmTextBox;
            if (name != null)
                name.textBox1.Text = "editor_test";
            dialog.DialogResult = DialogResult.OK;
        }
    }
}
