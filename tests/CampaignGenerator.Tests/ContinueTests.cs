/*
 * Checks how continuing from the start panel scores the battle just played: a won battle, then a
 * lost one, then the case with no save to read. Continue sets form.Answer to Yes for the question
 * that Start raises, clicks Start and joins the messages that were shown into one string.
 */
using System.Windows.Forms;
using CampaignGenerator;
using Xunit;

namespace CampaignGenerator.Tests
{
    public class ContinueTests
    {
        private static string Continue(TestMain form)
        {
            // Cleared first, so the returned text holds only this click's messages.
            form.Messages.Clear();
            form.Answer = DialogResult.Yes;
            form.panelStart.btnStartCampaign.PerformClick();
            return string.Join("\n", form.Messages);
        }

        [Fact]
        public void ContinuingAfterTheGameScoresAWonAndALostBattle()
        {
            TestGame.Prepare();
            using (DialogCloser closer = new DialogCloser())
            using (TestMain form = new TestMain())
            {
                form.Show();
                CampaignTests.StartNewCampaign(form, 0);
                CampaignTests.WriteMission(form);

                // Play(true) must lead to the success message, and the later Play(false) to the
                // failure one.
                TestGame.Play(true);
                string won = Continue(form);
                Assert.Contains("You accomplished your previous mission goals.", won);
                // Start may stop at PanelCampaign to pick the next operation before WriteMission
                // can run.
                if (form.Controls[0] is PanelCampaign)
                    CampaignTests.ChooseOperation(form);
                CampaignTests.WriteMission(form);

                TestGame.Play(false);
                string lost = Continue(form);
                Assert.Contains("You failed to accomplish your previous mission goals.", lost);
                Assert.Empty(closer.Captions);
            }
        }

        [Fact]
        public void ContinuingWithNoSaveInTheSaveFolderCountsTheBattleAsLost()
        {
            TestGame.Prepare();
            using (DialogCloser closer = new DialogCloser())
            using (TestMain form = new TestMain())
            {
                form.Show();
                CampaignTests.StartNewCampaign(form, 0);
                CampaignTests.WriteMission(form);
                // No Play call comes before Continue here, so there is no save to read and the
                // battle must count as lost.
                Assert.Contains("You failed to accomplish your previous mission goals.", Continue(form));
            }
        }
    }
}
