/*
 * Opens the main window, checks that the start panel is its only child control and that each start
 * button has its expected caption, then clicks Quit and checks that the window has closed. The
 * assembly attribute makes all tests run one at a time.
 */
using System.Windows.Forms;
using CampaignGenerator;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CampaignGenerator.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowShowsTheStartPanelWithItsCaptions()
        {
            using (frmMain form = new frmMain())
            {
                form.Show();
                // Processes pending window messages so the shown window's state is settled before
                // the asserts read it.
                Application.DoEvents();
                // Assert.Single fails unless Controls holds exactly one control, and returns that
                // control for the identity check.
                Assert.Same(form.panelStart, Assert.Single(form.Controls));
                Assert.True(form.panelStart.Visible);
                Assert.Equal("Start a New Campaign", form.panelStart.btnStartCampaign.Text);
                Assert.Equal("Settings", form.panelStart.btnSettings.Text);
                Assert.Equal("Backup Campaign", form.panelStart.btnBackup.Text);
                Assert.Equal("Restore Campaign", form.panelStart.btnRestore.Text);
                Assert.Equal("Map Data Editor", form.panelStart.btnMapEditor.Text);
                Assert.Equal("Operation Editor", form.panelStart.btnOperationEditor.Text);
                Assert.Equal("Quit", form.panelStart.btnQuit.Text);

                form.panelStart.btnQuit.PerformClick();
                Application.DoEvents();
                // Quit may either dispose the form or just hide it, so either outcome passes.
                Assert.True(form.IsDisposed || !form.Visible);
            }
        }
    }
}
