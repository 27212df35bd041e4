/*
 * Checks the start panel's Backup and Restore buttons. The first turn is backed up, and then a
 * second turn overwrites the campaign file. A restore from an empty folder must then report that
 * no backup exists, and a restore from the backup folder must bring back the first turn's campaign
 * file and mission file. Before each click the test sets form.Folder to the folder that the button
 * should use.
 */
using System.IO;
using CampaignGenerator;
using Xunit;

namespace CampaignGenerator.Tests
{
    public class BackupTests
    {
        [Fact]
        public void RestoreBringsBackTheBackedUpCampaignAndRefusesAnEmptyFolder()
        {
            TestGame.Prepare();
            string backup = Path.Combine(frmMain.startupPath, "testbackup");
            string empty = Path.Combine(frmMain.startupPath, "testempty");
            // Both folders are deleted and recreated empty, so files left by an earlier run can
            // neither make the empty folder look like a backup nor sit in the backup folder.
            foreach (string folder in new[] { backup, empty })
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
                Directory.CreateDirectory(folder);
            }
            using (DialogCloser closer = new DialogCloser())
            using (TestMain form = new TestMain())
            {
                form.Show();
                CampaignTests.StartNewCampaign(form, 0);
                CampaignTests.WriteMission(form);
                byte[] firstTurn = File.ReadAllBytes(frmMain.CampaignFile);
                form.Folder = backup;
                form.panelStart.btnBackup.PerformClick();

                TestGame.Play(true);
                form.panelStart.btnStartCampaign.PerformClick();
                // After a battle, Start may show PanelCampaign to pick a new operation. Only then
                // is ChooseOperation needed to reach PanelOperation, which WriteMission expects.
                if (form.Controls[0] is PanelCampaign)
                    CampaignTests.ChooseOperation(form);
                CampaignTests.WriteMission(form);
                // The second turn must really change the campaign file, or the restore check below
                // would prove nothing.
                Assert.NotEqual(firstTurn, File.ReadAllBytes(frmMain.CampaignFile));

                form.Messages.Clear();
                form.Folder = empty;
                form.panelStart.btnRestore.PerformClick();
                Assert.Contains("No campaign backup was found in " + empty, form.Messages);

                form.Folder = backup;
                form.panelStart.btnRestore.PerformClick();
                Assert.Equal(firstTurn, File.ReadAllBytes(frmMain.CampaignFile));
                // The backup keeps the mission file under resource/map, and after restore the
                // mission folder's copy must match it byte for byte.
                Assert.Equal(File.ReadAllBytes(backup + "/resource/map/0.mi"), File.ReadAllBytes(TestGame.MissionFolder + "/0.mi"));
            }
        }
    }
}
