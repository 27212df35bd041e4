/*
 * Tests the purchase panel's unit tree and the details form's refuelling. Buy takes a new campaign
 * to its purchase panel and procures one named pool entry. Member finds a squad member node in
 * that panel's tree, and OpenDetails shows a details form for one entity with a given amount of
 * currency. The tests check that disbanding removes only the selected soldier, that a panel built
 * with its last argument false opens no details on a double-click, and that fuel is bought only
 * while affordable.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CampaignGenerator;
using Xunit;

namespace CampaignGenerator.Tests
{
    public class PurchaseTests
    {
        private static frmDetails OpenDetails(Entity tank, int currency)
        {
            // Only the entity, the currency, a new Nation and the settings from Settings.xml are
            // passed; the other arguments are null.
            frmDetails details = new frmDetails(tank, null, currency, null, new Nation(), new Settings(frmMain.xmlPath + "\\Settings.xml"));
            details.Show();
            return details;
        }

        /// <summary>
        /// Buys the named pool entry in the purchase panel that a new campaign reaches.
        /// </summary>
        private static PanelPurchase Buy(TestMain form, string name)
        {
            CampaignTests.StartNewCampaign(form, 1);
            // Stops on the purchase panel without pressing its Done, so the test can keep working
            // there.
            CampaignTests.Current<PanelOperation>(form).btnDone.PerformClick();
            PanelPurchase purchase = CampaignTests.Current<PanelPurchase>(form);
            ListView pool = CampaignTests.Field<ListView>(purchase, "listViewPool");
            pool.Items.Cast<ListViewItem>().First(item => item.Text == name).Selected = true;
            CampaignTests.Field<Button>(purchase, "btnProcure").PerformClick();
            return purchase;
        }

        /// <summary>
        /// Returns the second child of the first top-level node whose Name starts with "s" and has
        /// children. A node with only one child makes Nodes[1] throw.
        /// </summary>
        private static TreeNode Member(TreeView tree)
        {
            foreach (TreeNode unit in tree.Nodes)
                if (unit.Name.StartsWith("s") && unit.Nodes.Count > 0)
                    return unit.Nodes[1];
            throw new InvalidOperationException("no squad with members");
        }

        [Fact]
        public void DisbandReleasesOnlyTheSelectedSoldierOfASquad()
        {
            TestGame.Prepare();
            using (DialogCloser closer = new DialogCloser())
            using (TestMain form = new TestMain())
            {
                form.Show();
                PanelPurchase purchase = Buy(form, "Scout Team");
                SquadManager squads = CampaignTests.Field<Campaign>(form, "_campaign").MissionData.getSquadManager();
                int count = squads.getCount();
                TreeView tree = CampaignTests.Field<TreeView>(purchase, "treeUnits");
                TreeNode soldier = Member(tree);
                // getUnitIndex maps the member's node to the index of its squad in the squad
                // manager.
                Squad squad = squads.getSquad(PanelPurchase.getUnitIndex(soldier));
                int members = squad.Members.Count;

                // The release question must be answered Yes for the disband to go through.
                closer.Yes = true;
                tree.SelectedNode = soldier;
                CampaignTests.Field<Button>(purchase, "btnDisband").PerformClick();

                Assert.Equal(new[] { "Release Soldier?" }, closer.Captions);
                // The squad itself must remain, losing exactly one member.
                Assert.Equal(count, squads.getCount());
                Assert.Equal(members - 1, squad.Members.Count);
            }
        }

        [Fact]
        public void OutOfSupplyADoubleClickInTheTreeOpensNoDetails()
        {
            TestGame.Prepare();
            bool opened = false;
            // Records whether any dialog was a details form and closes each one.
            using (DialogCloser closer = new DialogCloser(dialog => { opened |= dialog is frmDetails; dialog.Close(); }))
            using (TestMain form = new TestMain())
            {
                form.Show();
                Buy(form, "Scout Team");
                Campaign campaign = CampaignTests.Field<Campaign>(form, "_campaign");
                // A second panel is built over the same campaign with its last argument false. The
                // earlier Buy gives its tree a squad with members.
                using (PanelPurchase purchase = new PanelPurchase(campaign, campaign.MissionData, CampaignTests.Field<ImageList>(form, "_imageList"), false))
                {
                    TreeView tree = CampaignTests.Field<TreeView>(purchase, "treeUnits");
                    tree.SelectedNode = Member(tree);
                    // OnDoubleClick is protected, so it is raised by reflection in place of a real
                    // mouse double-click.
                    typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(tree, new object[] { EventArgs.Empty });
                }
            }
            // Checked after both usings end, once all dialogs have passed through the closer.
            Assert.False(opened);
        }

        /// <summary>
        /// Fuel 35 of 100 at a divisor of 10: the top-up to 100 costs 6 and 100 more fuel cost 10.
        /// </summary>
        [Fact]
        public void FuelIsBoughtOnlyWhileItIsAffordableAndNeverSoldBack()
        {
            Entity tank = new Entity(false, "tank", 0x9000, null, 11);
            tank.FuelBag = 35;
            using (frmDetails details = OpenDetails(tank, 16))
            {
                // With 16 currency, Refuel More adds 100 fuel for 10 (35 to 135, leaving 6).
                // Refuel then has nothing to top up, and the fuel above 100 is not sold back.
                CampaignTests.Field<Button>(details, "btnRefuelMore").PerformClick();
                CampaignTests.Field<Button>(details, "btnRefuel").PerformClick();
                Assert.Equal(135, tank.FuelBag);
                Assert.Equal(6, details.getCurrency());
            }

            tank.FuelBag = 35;
            using (frmDetails details = OpenDetails(tank, 15))
            {
                // With 15 currency, the top-up from 35 to 100 costs 6 and leaves 9. That is less
                // than the 10 that Refuel More needs, so the second click changes nothing.
                CampaignTests.Field<Button>(details, "btnRefuel").PerformClick();
                CampaignTests.Field<Button>(details, "btnRefuelMore").PerformClick();
                Assert.Equal(100, tank.FuelBag);
                Assert.Equal(9, details.getCurrency());
            }
        }
    }
}
