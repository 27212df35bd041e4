/*
 * Drives the campaign start flow through the main form's panels as a user would, and holds helpers
 * that the other test classes reuse. Field reads a field by reflection. Current processes pending
 * window messages and returns the form's single control as the expected panel type.
 * StartNewCampaign, ChooseOperation and WriteMission then click through the start, campaign,
 * operation and purchase panels in that order, and each expects the panel that the previous step
 * left showing. The tests check the written mission and saved campaign, and that choosing from the
 * operation list starts the matching template when an unnamed one comes first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CampaignGenerator;
using Xunit;

namespace CampaignGenerator.Tests
{
    public class CampaignTests
    {
        /// <summary>
        /// GetField with these flags does not return private fields declared in base classes, so
        /// the loop climbs the type chain until some class declares the name. If none does, type
        /// becomes null and the loop throws a NullReferenceException.
        /// </summary>
        internal static T Field<T>(object owner, string name)
        {
            Type type = owner.GetType();
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null)
                type = type.BaseType;
            return (T)type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        internal static T Current<T>(Form form) where T : Control
        {
            Application.DoEvents();
            // The form must hold exactly one control and it must be of type T, otherwise the
            // assertion fails the test.
            return Assert.IsType<T>(Assert.Single(form.Controls));
        }

        /// <summary>
        /// From Start a New Campaign through PanelCampaign to PanelOperation, as the user does it.
        /// </summary>
        internal static PanelOperation StartNewCampaign(TestMain form, int nation)
        {
            form.panelStart.btnStartCampaign.PerformClick();
            Current<PanelCampaign>(form).cboPlayer.SelectedIndex = nation;
            return ChooseOperation(form);
        }

        /// <summary>
        /// Theatre, opponent and operation in PanelCampaign, then its start button.
        /// </summary>
        internal static PanelOperation ChooseOperation(TestMain form)
        {
            PanelCampaign campaign = Current<PanelCampaign>(form);
            campaign.cboTheatre.SelectedIndex = 0;
            // cboComputer is reached through Field, unlike the other combo boxes on the panel.
            Field<ComboBox>(campaign, "cboComputer").SelectedIndex = 0;
            campaign.cboOperation.SelectedIndex = 1;
            campaign.btnStartCampaign.PerformClick();
            return Current<PanelOperation>(form);
        }

        /// <summary>
        /// PanelOperation's and PanelPurchase's Done, buying the cheapest unit the pool offers;
        /// returns the bought entity type.
        /// </summary>
        internal static string WriteMission(TestMain form)
        {
            // Done on the operation panel must lead to the purchase panel.
            Current<PanelOperation>(form).btnDone.PerformClick();
            PanelPurchase purchase = Current<PanelPurchase>(form);
            ListView pool = Field<ListView>(purchase, "listViewPool");
            MissionData data = Field<Campaign>(form, "_campaign").MissionData;
            ListViewItem item = null;
            // Picks the cheapest usable pool entry. Its name must resolve to an entity type for
            // the first player's nation, its second column must not be "0", and its third column,
            // parsed as an int, must be the lowest so far. With costs 40 and 25 the 25 entry wins.
            // If nothing qualifies, item stays null and the Selected line throws.
            foreach (ListViewItem candidate in pool.Items)
                if (data.getEntityManager().getEntityTypeFromName(candidate.Text, data.getFirstPlayer().Nation.Id) != null && candidate.SubItems[1].Text != "0"
                    && (item == null || int.Parse(candidate.SubItems[2].Text) < int.Parse(item.SubItems[2].Text)))
                    item = candidate;
            item.Selected = true;
            Field<Button>(purchase, "btnProcure").PerformClick();
            EntityType bought = data.getEntityManager().getEntityTypeFromName(item.Text, data.getFirstPlayer().Nation.Id);
            purchase.btnDone.PerformClick();
            // After Done the form must be back on the very same start panel instance it began
            // with.
            Assert.Same(form.panelStart, Current<PanelStart>(form));
            return bought.type;
        }

        [Fact]
        public void NewCampaignWritesTheMissionWithTheBoughtUnitsAndSavesTheCampaign()
        {
            TestGame.Prepare();
            using (DialogCloser closer = new DialogCloser())
            using (TestMain form = new TestMain())
            {
                form.Show();
                StartNewCampaign(form, 1);
                string bought = WriteMission(form);

                string mission = File.ReadAllText(TestGame.MissionFolder + "/0.mi");
                // The mission file must contain an Entity block for the type just bought.
                Assert.Contains("{Entity \"" + bought + "\"", mission);
                Assert.True(File.Exists(TestGame.MissionFolder + "/map"));
                Campaign saved = Assert.IsType<Campaign>(Serialization.Deserialize(frmMain.CampaignFile));
                // Choosing nation index 1 in cboPlayer must be saved as Playernation 2.
                Assert.Equal(2, saved.Playernation);
                // No dialog may have appeared during the whole flow.
                Assert.Empty(closer.Captions);
            }
        }
        /// <summary>
        /// An operation without a name is not listed, so the list's entries after it stand one
        /// place earlier than the operation itself.
        /// </summary>
        [Fact]
        public void TheListedOperationThatIsChosenIsTheOneStartedWhenAnUnnamedOneComesFirst()
        {
            TestGame.Prepare();
            string unnamed = frmMain.startupPath + "/operations/unnamed_test.xml";
            // Writes a copy of the sample defence operation with an empty name, so the operations
            // folder holds one unnamed operation.
            File.WriteAllText(unnamed, File.ReadAllText(frmMain.startupPath + "/operations/sample_defence.xml").Replace("<name>Sample Defence</name>", "<name></name>"));
            try
            {
                using (DialogCloser closer = new DialogCloser())
                using (TestMain form = new TestMain())
                {
                    form.Show();
                    form.panelStart.btnStartCampaign.PerformClick();
                    PanelCampaign panel = Current<PanelCampaign>(form);
                    panel.cboPlayer.SelectedIndex = 1;
                    panel.cboTheatre.SelectedIndex = 0;
                    Field<ComboBox>(panel, "cboComputer").SelectedIndex = 0;
                    // The unnamed template is moved to the front of the loaded list. The combo
                    // list leaves it out, so each combo entry sits one place earlier than its
                    // template, and choosing combo index 1 must still start the template of that
                    // name.
                    List<OperationTemplate> templates = Field<List<OperationTemplate>>(panel, "_availableTemplates");
                    OperationTemplate first = templates.Find(template => string.IsNullOrEmpty(template.Name));
                    templates.Remove(first);
                    templates.Insert(0, first);
                    panel.cboOperation.SelectedIndex = 1;
                    string chosen = panel.cboOperation.Text;
                    panel.btnStartCampaign.PerformClick();

                    Assert.Equal(chosen, Field<Campaign>(form, "_campaign").CurrentOperationTemplate.Name);
                }
            }
            finally
            {
                // The extra operation file is deleted even when the test fails, so later tests do
                // not load it.
                File.Delete(unnamed);
            }
        }
    }
}
