/*
 * Provides a WinForms control where the player spends MissionData.Currency on vehicles, squads,
 * close air support and off-map artillery, and reorganises, re-equips or disbands the units they
 * already own. The constructor builds two views: a tree of owned units (fillUnitTree) and a list
 * of purchasable types (fillForcePool). Each change to entities or squads is followed by
 * fillUnitTreeAndUpdateLabel, which rebuilds the tree from scratch. Tree nodes hold no object
 * references; each node's Name encodes its kind and indices ('e', 's', 'h', 'a' plus numbers), and
 * getUnitIndex and getMemberIndex decode them for the handlers, so the naming and the decoders
 * must change together. Force size from getForceSize is checked against a cap of MaxPlayerUnits
 * times 8, and purchases that would pass the cap cost extra.
 */
using System;

using System.Collections.Generic;

using System.ComponentModel;

using System.Drawing;

using System.Data;


using System.Windows.Forms;



using System.IO;



namespace CampaignGenerator

{
    /// <summary>
    /// Keeps the campaign and mission for its lifetime; the static helpers (fillUnitTree,
    /// squadToNodes, getForceSize, displayUnitInfo and the index decoders) take their data as
    /// parameters, so they can be called without an instance of this control.
    /// </summary>
    public class PanelPurchase : UserControl

    {

        /// <summary>
        /// Force-size units allowed per MaxPlayerUnits, and also the base of the constructor's
        /// compensation threshold (3 × 8 = 24). Example: MaxPlayerUnits 5 gives a cap of 40.
        /// </summary>
        private const int sizeMultiplier = 8;

        /// <summary>
        /// Text of the close air support row in the purchase list; btnProcure_Click compares the
        /// selected row's text to it with Equals, so the row and this constant must stay identical.
        /// </summary>
        private const string closeAirSupportPoolString = "Close Air Support (This Battle Only)";

        /// <summary>
        /// Prefix of the tree text for allied aircraft; displayUnitInfo and
        /// listViewPool_SelectedIndexChanged match it with Contains, which also matches the longer
        /// pool string above.
        /// </summary>
        private const string closeAirSupportString = "Close Air Support";

        /// <summary>
        /// Text of the artillery row in the purchase list, matched exactly in btnProcure_Click.
        /// </summary>
        private const string offMapArtillerySupportPoolString = "Off-Map Artillery (This Battle Only)";

        /// <summary>
        /// Contained in both the artillery pool row text and the battery node text ("Off-Map
        /// Artillery Support: Battery n"), so one Contains test recognises either.
        /// </summary>
        private const string offMapArtillerySupportString = "Off-Map Artillery";



        /// <summary>
        /// Supplies MaxPlayerUnits, PlayerTheatre costs and icons, CampaignRecord counters and the
        /// settings passed to the details dialog.
        /// </summary>
        private Campaign _campaign;

        /// <summary>
        /// Shared by every handler; Currency is read and written directly on it, so lblCurrency
        /// must be rewritten after each change.
        /// </summary>
        private MissionData _missiondata;

        /// <summary>
        /// Vehicles bought through this control instance; btnDisband_Click always hands a crewed
        /// one to the ally rather than leaving that to a coin flip.
        /// </summary>
        private List<Entity> _currentPurchases;



        /// <summary>
        /// Assigned once in the constructor; -1 is only its value before that assignment.
        /// </summary>
        private int maxForceSize = -1;



        /// <summary>
        /// Order matters: the compensation vehicle is added before the tree is filled, so it is
        /// listed and counted in the label, and the out-of-supply switches are applied only after
        /// both views are built.
        /// </summary>
        public PanelPurchase(Campaign campaign, MissionData missiondata, ImageList imagelist, bool inSupply)

        {

            this.InitializeComponent();



            this._campaign = campaign;

            this._missiondata = missiondata;

            // Example: MaxPlayerUnits 4 gives maxForceSize 32.
            this.maxForceSize = _campaign.MaxPlayerUnits * sizeMultiplier;

            this._currentPurchases = new List<Entity>();



            this.lblCurrency.Text = "Procurement Points: " + this._missiondata.Currency;



            this.treeUnits.ImageList = imagelist;

            this.treeUnits.ImageIndex = 0;



            int trend = this._missiondata.Trend;

            // Compensation runs only when the trend is negative and fewer than 50 points are left.
            if (trend < 0 && this._missiondata.Currency < 50)

            {

                // getForceSize returns -1 when mission data is missing, which also passes the size
                // test below.
                int size = getForceSize(this._missiondata);

                if (size < sizeMultiplier * 3)

                {

                    // roll is 0, -1, -2 or -3 with equal chance, and it passes when greater than
                    // trend. Trend -1: only 0 passes (one in four); trend -2: 0 and -1 pass (one
                    // in two); trend -3: three in four; trend -4 or lower: always.
                    int roll = -1 * Campaign.random.Next(4);

                    if (roll > trend)

                    {

                        EntityManager vehiclemanager = this._missiondata.getEntityManager();

                        Player player = this._missiondata.getFirstPlayer();

                        // The mission's trend is passed on to getRandomVehicle along with the
                        // first player.
                        EntityType vehicletype = this._missiondata.getRandomVehicle(player, this._missiondata.Trend);

                        vehiclemanager.AddVehicle(vehicletype, player);



                        // The message reports the granted vehicle; no points are deducted for it.
                        System.Windows.Forms.MessageBox.Show("Headquarters has sent some equipment to help keep up the fight:" + Environment.NewLine +

                            "1 " + vehicletype.name + " has been acquired.");

                    }

                }

            }



            // Also writes the force-size label, so the label reflects any compensation vehicle
            // added above.
            fillUnitTreeAndUpdateLabel(treeUnits, this._missiondata);



            this.listViewPool.SmallImageList = imagelist;

            // fillForcePool adds the list columns itself, so it is called only once, here.
            fillForcePool(missiondata);



            // Out of supply, details, both inventory resets and procurement are switched off;
            // disband and add-squad stay enabled, and the context menu checks btnProcure.Enabled
            // itself.
            if (!inSupply)

            {

                this.btnDetails.Enabled = false;

                this.btnDetails.Text = "View Details Disabled";

                this.btnInventory.Enabled = false;

                this.btnInventory.Text = "Out of Supply - Reset Loadout Disabled";

                this.btnResetAll.Enabled = false;

                this.btnResetAll.Text = "Out of Supply - Disabled";

                this.btnProcure.Enabled = false;

                this.btnProcure.Text = "Out of Supply - Procure Equipment Disabled";

            }



            // Built from the first player's HumanTypes; each item carries its cost in its text for
            // the click handler to parse back.
            fillContextMenuStrip();

        }



        private void updateForceSizeLabel()

        {

            // Example: max 40 and force 33 show "space remaining: 7"; a force of 40 or more shows
            // "none" rather than a negative number.
            int remainingSize = maxForceSize - getForceSize(this._missiondata);

            if (remainingSize > 0)

            {

                lblUnits.Text = "Player Units (maximum force size: " + maxForceSize.ToString() + ") (space remaining: " + remainingSize + ")";

            }

            else

            {

                lblUnits.Text = "Player Units (maximum force size: " + maxForceSize.ToString() + ") (space remaining: none)";

            }

        }



        /// <summary>
        /// Decodes the number after the leading letter. "e3h2": 'h' at position 2, so Substring(1,
        /// 1) gives 3; "s12": no 'h', so 12; "h9": 'h' at position 0 fails the &gt; 0 test, so
        /// Substring(1) gives 9, the entity index.
        /// </summary>
        public static int getUnitIndex(TreeNode treenode)

        {

            int hPosition = treenode.Name.IndexOf("h");

            if (hPosition > 0)

            {

                return Convert.ToInt32(treenode.Name.Substring(1, hPosition - 1));

            }

            return Convert.ToInt32(treenode.Name.Substring(1));

        }



        /// <summary>
        /// Returns the digits after the first 'h', or -1 when there is none. "e3h2" gives 2; "s12"
        /// gives -1; "h9" gives 9, so callers test for 'h' at a position above 0 before treating
        /// the result as a member index.
        /// </summary>
        public static int getMemberIndex(TreeNode treenode)

        {

            int hPosition = treenode.Name.IndexOf("h");

            if (hPosition > -1)

            {

                return Convert.ToInt32(treenode.Name.Substring(hPosition + 1));

            }

            return -1;

        }



        /// <summary>
        /// Instance wrapper used after every change, so the tree and the force-size label are
        /// rebuilt together.
        /// </summary>
        private void fillUnitTreeAndUpdateLabel(TreeView treeview, MissionData missiondata)

        {

            fillUnitTree(treeview, missiondata, this._campaign);

            updateForceSizeLabel();

        }



        /// <summary>
        /// Rebuilds the whole tree in four groups: player vehicles with their crews, allied
        /// aircraft, loose soldiers, then artillery batteries and non-crew squads. Node names are
        /// "e"+entity index, "h"+entity index, "a"+battery number and "s"+squad index, and the
        /// handlers pass these numbers straight back to the managers. A null check that fails shows
        /// a message and stops, leaving the tree partly filled.
        /// </summary>
        public static void fillUnitTree(TreeView treeview, MissionData missiondata, Campaign campaign)

        {

            if (treeview == null)

            {

                MessageBox.Show("this.treeUnits is null in fillUnitTree()");

                return;

            }



            // Cleared before the mission null check, so a null mission leaves an empty tree rather
            // than stale nodes.
            treeview.Nodes.Clear();



            if (missiondata == null)

            {

                MessageBox.Show("_mission is null in fillUnitTree()");

                return;

            }

            EntityManager entitymanager = missiondata.getEntityManager();

            SquadManager squadmanager = missiondata.getSquadManager();



            if (entitymanager == null)

            {

                MessageBox.Show("EntityManager is null in fillUnitTree()");

                return;

            }

            for (int e = 0; e < entitymanager.getCount(); e++)

            {

                Entity entity = entitymanager.getEntity(e);

                if (entity == null)

                {

                    MessageBox.Show("Entity is null in fillUnitTree()");

                    return;

                }

                // Player-owned non-human entities are vehicles; their size is the type's size plus
                // one per crew node, matching what getForceSize adds for them.
                if (!entity.Human && entity.player.Number == Constants.IDPlayer)

                {

                    EntityType entity_entitytype = entitymanager.getEntityType(e);

                    // Returns both crew-squad members and soldiers seated in this vehicle without
                    // a squad; the array length is the crew count.
                    TreeNode[] members = squadToNodes(entitymanager, entity.Crew, "e", e, entity);

                    int size = getSizeFromEntityType(entity_entitytype, entity) + members.Length;



                    string captured = string.Empty;

                    // A type from a nation other than the owner's is labelled captured;
                    // ResetInventory later refuses to resupply such a vehicle.
                    if (entity_entitytype != null && entity_entitytype.nation != entity.player.Nation.Id)

                    {

                        captured = " (captured)";

                    }



                    string displayName = string.Empty;

                    // Without a type the raw entity Type string is shown and no image key is set.
                    if (entity_entitytype != null)

                    {

                        displayName = entity_entitytype.name;

                    }

                    else

                    {

                        displayName = entity.Type;

                    }



                    TreeNode entityNode = new TreeNode(displayName + captured + " (size with crew: " + size + ")", members);

                    entityNode.Name = "e" + e;

                    if (entity_entitytype != null)

                    {

                        entityNode.ImageKey = entity_entitytype.type;

                        entityNode.SelectedImageKey = entity_entitytype.type;

                    }

                    treeview.Nodes.Add(entityNode);

                }



                // Only allied aircraft are listed, under the close-air-support label; other allied
                // entities never appear. The node still gets an "e" name, so code reading it must
                // check the text first.
                if (!entity.Human && entity.player.Number == Constants.IDPlayerAlly)

                {

                    EntityType e_type = entitymanager.getEntityType(e);

                    if (e_type.category == Categories.Air)  //close air support

                    {

                        TreeNode entityNode = new TreeNode(closeAirSupportString + ": " + e_type.name);

                        entityNode.Name = "e" + e;

                        entityNode.ImageKey = e_type.type;

                        entityNode.SelectedImageKey = e_type.type;

                        treeview.Nodes.Add(entityNode);

                    }

                }



                // Only soldiers with neither squad nor parent vehicle are top-level; seated ones
                // appear under their vehicle through squadToNodes.
                if (entity.Human && entity.player.Number == Constants.IDPlayer && entity.squad == null && entity.Parent == null)

                {

                    TreeNode humanNode = new TreeNode(entity.Type + " (size: 1)");

                    humanNode.Name = "h" + e;

                    humanNode.ImageKey = entity.Type;

                    humanNode.SelectedImageKey = entity.Type;

                    treeview.Nodes.Add(humanNode);

                }

            }



            // Batteries are a count on the mission, not entities, so each gets a node numbered
            // from 1 in its text and from 0 in its Name.
            if (missiondata.PlayerOffMapArtillerySupport > 0)

            {

                for (int x = 0; x < missiondata.PlayerOffMapArtillerySupport; x++)

                {

                    TreeNode entityNode = new TreeNode(offMapArtillerySupportString + " Support: Battery " + (x+1));

                    entityNode.Name = "a" + x;

                    entityNode.ImageKey = campaign.PlayerTheatre.OffMapArtilleryIcon;

                    entityNode.SelectedImageKey = campaign.PlayerTheatre.OffMapArtilleryIcon;

                    treeview.Nodes.Add(entityNode);

                }

            }



            // Checked after the entity pass, so vehicles and batteries are already listed when
            // this stops.
            if (squadmanager == null)

            {

                MessageBox.Show("SquadManager is null in fillUnitTree()");

                return;

            }

            for (int s = 0; s < squadmanager.getCount(); s++)

            {

                Squad squad = squadmanager.getSquad(s);

                if (squad == null)

                {

                    MessageBox.Show("Squad is null in fillUnitTree()");

                    return;

                }

                // Crew squads are skipped because their members are already shown under their
                // vehicles.
                if (!squad.Crew && squad.player.Number == Constants.IDPlayer)

                {

                    int memberCount = squad.Members.Count;

                    // Squad size is simply its member count; an empty squad shows "size: 0" and
                    // has no children.
                    TreeNode squadNode = new TreeNode("Squad (size: " + memberCount.ToString() + ")", squadToNodes(entitymanager, squad, "s", s, null));

                    squadNode.Name = "s" + s;

                    treeview.Nodes.Add(squadNode);

                }

            }

        }



        /// <summary>
        /// Creates one "Add" submenu of recruitable soldier types; Name holds the type string
        /// passed to AddHuman, and Text ends in " (cost N)", which contextMenuPurchase_MouseClick
        /// parses back into a price.
        /// </summary>
        private void fillContextMenuStrip()

        {

            ToolStripMenuItem tsmAdd = new ToolStripMenuItem("Add");

            contextMenuPurchase.Items.Add(tsmAdd);



            Player player = this._missiondata.getFirstPlayer();

            for (int h = 0; h < player.HumanTypes.Count; h++)

            {

                EntityType type = player.HumanTypes[h];



                ToolStripMenuItem item = new ToolStripMenuItem();

                item.Name = type.type;

                item.Text = type.type + " (cost " + type.value + ")";

                item.Click += new EventHandler(contextMenuPurchase_MouseClick);

                tsmAdd.DropDownItems.Add(item);

            }

        }



        private void contextMenuPurchase_MouseClick(object sender, EventArgs e)

        {

            ToolStripMenuItem item = (ToolStripMenuItem)sender;

            // Out of supply, procurement is turned off for recruits too.
            if (this.btnProcure.Enabled && this.treeUnits.SelectedNode != null && item != null)

            {

                // Text such as "Rifleman (cost 15)" splits on " (cost " into "15)", and trimming
                // ')' leaves 15.
                string typename = item.Name;

                string strValue = item.Text.Split(new string[] { " (cost " }, StringSplitOptions.None)[1];

                int value = Convert.ToInt32(strValue.TrimEnd(new char[] { ')' }));



                // Only affordability is checked; unlike pool items, soldiers have no availability
                // count.
                if (value > this._missiondata.Currency)

                {

                    MessageBox.Show("This soldier is too expensive.", "Not Recruited");

                    return;

                }



                int forcesize = getForceSize(this._missiondata);

                // A recruit always adds 1 to force size, and unlike btnProcure_Click there is no
                // paid override past the cap.
                int size = 1;

                if (forcesize + size > maxForceSize)

                {

                    MessageBox.Show("Player force size limit would be exceeded by this procurement." +

                        "\nForce size is currently " + forcesize.ToString() + " and the maximum allowed is " + maxForceSize.ToString() + "." +

                        "\nThis procurement would increase the force size by " + size + ".", "Not Procured");

                    return;

                }



                TreeNode node = this.treeUnits.SelectedNode;

                Player player = this._missiondata.getFirstPlayer();

                EntityManager entitymanager = this._missiondata.getEntityManager();

                SquadManager squadmanager = this._missiondata.getSquadManager();



                // Squad nodes are named "s"+index and contain no 'h', so this picks only squad
                // headers, not their members.
                if (node.Name.IndexOf("s") > -1 && node.Name.IndexOf("h") == -1)

                {

                    int squadindex = getUnitIndex(node);

                    Squad squad = squadmanager.getSquad(squadindex);

                    // More than 7 members means 8 already, the squad limit.
                    if (squad.Members.Count > 7)

                    {

                        MessageBox.Show("Cannot add more than 8 soldiers to a squad", "Squad Full");

                        return;

                    }

                    // The soldier is created and added before points are taken, and the tree
                    // rebuild then shows it under the squad.
                    Entity human = entitymanager.AddHuman(typename, player);

                    squad.AddMember(human);

                    this._missiondata.Currency -= value;

                    lblCurrency.Text = "Procurement Points: " + this._missiondata.Currency;

                    fillUnitTreeAndUpdateLabel(treeUnits, this._missiondata);

                }

                else if (node.Name.StartsWith("e") && node.Name.IndexOf("h") == -1)

                {

                    // Vehicle header nodes; member nodes ("e3h0") are excluded by the 'h' test.
                    int entityindex = getUnitIndex(node);

                    Entity vehicle = entitymanager.getEntity(entityindex);

                    Squad crew = vehicle.Crew;

                    // The first free seat is taken. Without a Crew squad the soldier is linked
                    // only through Parent, and squadToNodes still finds it that way.
                    List<string> availableSeats = entitymanager.getAvailableSeats(entityindex);

                    if (availableSeats.Count < 1)

                    {

                        MessageBox.Show("Cannot add more soldiers to this crew", "Crew Full");

                        return;

                    }

                    Entity human = entitymanager.AddHuman(typename, player);

                    human.Seat = availableSeats[0];

                    // Parent is what squadToNodes and getForceSize use to count loose seated
                    // soldiers, so it must be set even when there is a crew squad.
                    human.Parent = vehicle;

                    if (crew != null)

                    {

                        crew.AddMember(human);

                    }

                    this._missiondata.Currency -= value;

                    lblCurrency.Text = "Procurement Points: " + this._missiondata.Currency;

                    fillUnitTreeAndUpdateLabel(treeUnits, this._missiondata);

                }

            }

        }



        /// <summary>
        /// Builds child nodes for a squad or vehicle in two passes: it counts squad members plus,
        /// for a vehicle, player soldiers with no squad whose Parent is that vehicle, and then
        /// fills an array of that size. Members are named type+index+"h"+position (e.g. "e4h0");
        /// loose seated soldiers are named "h"+entity index (e.g. "h9"), so handlers treat them as
        /// loose soldiers. getForceSize uses only the array length.
        /// </summary>
        public static TreeNode[] squadToNodes(EntityManager entitymanager, Squad squad, string type, int index, Entity parent)

        {

            int count = 0;

            if (parent != null)

            {

                for (int i = 0; i < entitymanager.getCount(); i++)

                {

                    Entity entity = entitymanager.getEntity(i);

                    // This predicate must match the one in the fill pass below, or the array and
                    // the nodes written into it would differ in count.
                    if (entity.Human && entity.player.Number == Constants.IDPlayer && entity.squad == null

                        && entity.Parent != null && entity.Parent.Equals(parent))

                    {

                        count++;

                    }

                }

            }

            if (squad != null)

            {

                count += squad.Members.Count;

            }



            TreeNode[] nodes = new TreeNode[count];

            int j = 0;

            if (squad != null)

            {

                foreach (Entity member in squad.Members)

                {

                    // Each member is placed at its own list position, which is also the number in
                    // its node Name that getMemberIndex later returns for squad.getMember.
                    int memberIndex = squad.Members.IndexOf(member);



                    string memberDisplayName = member.Type + " (size: 1)";

                    if (member.Parent != null && member.Seat != null)

                    {

                        // Seat labels are shown only for members that also have a parent vehicle.
                        memberDisplayName = "(" + member.Seat + ") " + memberDisplayName;

                    }

                    TreeNode membernode = new TreeNode(memberDisplayName);

                    membernode.Name = type + index + "h" + memberIndex;

                    EntityType membertype = entitymanager.getEntityTypeFromType(member.Type);

                    if (membertype != null)

                    {

                        membernode.ImageKey = membertype.type;

                        membernode.SelectedImageKey = membertype.type;

                    }

                    nodes[memberIndex] = membernode;

                    // j ends at the member count, so loose seated soldiers fill the slots after
                    // the squad members.
                    ++j;

                }

            }

            if (parent != null)

            {

                for (int i = 0; i < entitymanager.getCount(); i++)

                {

                    Entity entity = entitymanager.getEntity(i);

                    if (entity.Human && entity.player.Number == Constants.IDPlayer && entity.squad == null

                        && entity.Parent != null && entity.Parent.Equals(parent))

                    {

                        string humanDisplayName = entity.Type + " (size: 1)";

                        if (entity.Seat != null)

                        {

                            humanDisplayName = "(" + entity.Seat + ") " + humanDisplayName;

                        }

                        TreeNode humannode = new TreeNode(humanDisplayName);

                        humannode.Name = "h" + i;

                        EntityType humantype = entitymanager.getEntityTypeFromType(entity.Type);

                        if (humantype != null)

                        {

                            humannode.ImageKey = humantype.type;

                            humannode.SelectedImageKey = humantype.type;

                        }

                        // The fill order follows the entity manager's order.
                        nodes[j] = humannode;

                        ++j;

                    }

                }

            }

            return nodes;

        }



        /// <summary>
        /// Sort order for vehicles: nulls first, then category, then value in bands of 10, then
        /// name. Example: two types in the same category worth 45 and 49 fall in band 4 and are
        /// ordered by name, while one worth 50 (band 5) comes after both.
        /// </summary>
        private static int CompareTypes(EntityType x, EntityType y)

        {

            if (x == null && y == null)

            {

                return 0;

            }

            else if (x == null)

            {

                return -1;

            }

            else if (y == null)

            {

                return 1;

            }



            int c = x.category.CompareTo(y.category);

            if (c != 0)

            {

                return c;

            }

            // Integer division puts values into bands of 10, so small price differences do not
            // split same-category types.
            c = (x.value / 10).CompareTo(y.value / 10);

            if (c != 0)

            {

                return c;

            }

            return x.name.CompareTo(y.name);

        }



        /// <summary>
        /// Name-only order used for squad types, with nulls first as above.
        /// </summary>
        private static int CompareTypesSimple(EntityType x, EntityType y)

        {

            if (x == null && y == null)

            {

                return 0;

            }

            else if (x == null)

            {

                return -1;

            }

            else if (y == null)

            {

                return 1;

            }



            return x.name.CompareTo(y.name);

        }



        /// <summary>
        /// Fills the purchase list. Sorting happens in place on the player's own VehicleTypes and
        /// SquadTypes lists, so that order stays on the Player. Column width -2 makes WinForms size
        /// each column to its header. Each row's Amount and Cost cells are what btnProcure_Click
        /// later reads as availability and price.
        /// </summary>
        private void fillForcePool(MissionData missiondata)

        {

            Player player = this._missiondata.getFirstPlayer();

            // Overrides the SmallIcon view set in InitializeComponent so the columns are shown.
            this.listViewPool.View = View.Details;

            this.listViewPool.Columns.Add("Name", -2, HorizontalAlignment.Left);

            this.listViewPool.Columns.Add("Amount", -2, HorizontalAlignment.Left);

            this.listViewPool.Columns.Add("Cost", -2, HorizontalAlignment.Left);

            this.listViewPool.Columns.Add("Size", -2, HorizontalAlignment.Left);

            this.listViewPool.Columns.Add("Rarity", -2, HorizontalAlignment.Left);



            player.VehicleTypes.Sort(CompareTypes);

            player.SquadTypes.Sort(CompareTypesSimple);



            for (int i = 0; i < player.VehicleTypes.Count; i++)

            {

                EntityType vehicletype = player.VehicleTypes[i];

                // Transport types are never offered.
                if (!vehicletype.transport)

                {

                    ListViewItem item = new ListViewItem(vehicletype.name);

                    // Availability comes from the type's rarity adjusted for the mission date; a
                    // zero row is greyed but still listed, and btnProcure_Click refuses it.
                    int amount = this._missiondata.getAmount(vehicletype.getAdjustedRarity(this._missiondata.Date));

                    if (amount == 0)

                    {

                        item.ForeColor = Color.LightGray;

                    }

                    item.SubItems.Add(amount.ToString());

                    // The listed price already includes the discount for owning the same type.
                    int cost = CalculateDiscountedCost(missiondata, vehicletype);

                    item.SubItems.Add(cost.ToString());

                    // Size shown for a vehicle is its type size plus the type's occupied seats;
                    // squad rows use getMemberSize instead.
                    int size = getSizeFromEntityType(vehicletype) + vehicletype.getOccupiedSeats().Count;

                    item.SubItems.Add(size.ToString());

                    item.SubItems.Add(vehicletype.getRarityString(this._missiondata.Date));

                    item.ImageKey = vehicletype.type;

                    this.listViewPool.Items.Add(item);

                }

            }



            for (int i = 0; i < player.SquadTypes.Count; i++)

            {

                EntityType squadtype = player.SquadTypes[i];

                ListViewItem item = new ListViewItem(squadtype.name);

                int amount = this._missiondata.getAmount(squadtype.getAdjustedRarity(this._missiondata.Date));

                if (amount == 0)

                {

                    item.ForeColor = Color.LightGray;

                }

                item.SubItems.Add(amount.ToString());

                // Squad prices are the plain type value, with no ownership discount.
                item.SubItems.Add(squadtype.value.ToString());

                int size = squadtype.getMemberSize();

                item.SubItems.Add(size.ToString());

                item.SubItems.Add(squadtype.getRarityString(this._missiondata.Date));

                // Squad rows use the squad name as image key, vehicles use their type string.
                item.ImageKey = squadtype.name;

                this.listViewPool.Items.Add(item);

            }



            // The aircraft check uses the first player, while btnProcure_Click draws the aircraft
            // for the allied player. Support rows leave Size and Rarity empty.
            EntityType closeAirSupport = this._missiondata.getRandomAircraft(this._missiondata.getFirstPlayer());

            if (closeAirSupport != null)

            {

                ListViewItem item = new ListViewItem(closeAirSupportPoolString);

                // Random 1 to 3, drawn again each time the list is built.
                int amount = Campaign.random.Next(3) + 1;

                item.SubItems.Add(amount.ToString());

                int cost = this._campaign.PlayerTheatre.CloseAirSupportCost; 

                item.SubItems.Add(cost.ToString());

                item.ImageKey = "airsupport";

                this.listViewPool.Items.Add(item);

            }



            // The artillery row is always offered, with its own random amount of 1 to 3.
            ListViewItem itemA = new ListViewItem(offMapArtillerySupportPoolString);

            int amountA = Campaign.random.Next(3) + 1;

            itemA.SubItems.Add(amountA.ToString());

            int costA = this._campaign.PlayerTheatre.OffMapArtilleryCost;

            itemA.SubItems.Add(costA.ToString());

            itemA.ImageKey = this._campaign.PlayerTheatre.OffMapArtilleryIcon;

            this.listViewPool.Items.Add(itemA);

        }



        /// <summary>
        /// Takes 5% of the base value off per owned vehicle with the same name. Example: value 120
        /// with 2 owned gives 120 × 0.05 × 2 = 12, so 108. Math.Round rounds halves to even: value
        /// 50 with 1 owned gives 2.5, rounded to 2, so 48.
        /// </summary>
        private int CalculateDiscountedCost(MissionData missiondata, EntityType et)

        {

            int cost = et.value;

            int owned = CountOfSameType(et, missiondata);

            if (owned > 0)

            {

                int discount = Convert.ToInt32(Math.Round(cost * 0.05 * owned));

                cost -= discount;

            }

            return cost;

        }



        /// <summary>
        /// Matches by type name, not reference, and counts only the player's non-human entities,
        /// captured ones included.
        /// </summary>
        private int CountOfSameType(EntityType entityType, MissionData missionData)

        {

            int count = 0;

            EntityManager entitiesToCheck = missionData.getEntityManager();

            if (entitiesToCheck != null)

            {

                for (int i = 0; i < entitiesToCheck.getCount(); i++)

                {

                    Entity entity =  entitiesToCheck.getEntity(i);

                    if (entity != null && !entity.Human && entity.player.Number == Constants.IDPlayer)

                    {

                        EntityType entity_entitytype = entitiesToCheck.getEntityType(i);

                        if (entity_entitytype != null && entityType.name.Equals(entity_entitytype.name))

                        {

                            count++;

                        }

                    }

                }

            }

            return count;

        }



        /// <summary>
        /// Sums the force in the same way fillUnitTree labels it: each player vehicle's type size
        /// plus its crew nodes, plus 1 per loose soldier and per member of each non-crew squad.
        /// Example: a category-3 vehicle with 2 crew, a 6-man squad and one loose soldier give 6 +
        /// 2 + 6 + 1 = 15. Returns -1 after showing a message when any manager or element is null.
        /// </summary>
        public static int getForceSize(MissionData missiondata)

        {

            int forcesize = 0;



            if (missiondata == null)

            {

                MessageBox.Show("_mission is null in getForceSize()");

                return -1;

            }

            EntityManager entitymanager = missiondata.getEntityManager();

            SquadManager squadmanager = missiondata.getSquadManager();



            if (entitymanager == null)

            {

                MessageBox.Show("EntityManager is null in getForceSize()");

                return -1;

            }

            for (int e = 0; e < entitymanager.getCount(); e++)

            {

                Entity entity = entitymanager.getEntity(e);

                if (entity == null)

                {

                    MessageBox.Show("Entity is null in getForceSize()");

                    return -1;

                }

                if (!entity.Human && entity.player.Number == Constants.IDPlayer)

                {

                    EntityType entity_entitytype = entitymanager.getEntityType(e);

                    int sizeFromEntityType = getSizeFromEntityType(entity_entitytype, entity);

                    forcesize += sizeFromEntityType;



                    // squadToNodes is used only for its length, so crew are counted the same way
                    // the tree shows them.
                    TreeNode[] members = squadToNodes(entitymanager, entity.Crew, "e", e, entity);

                    forcesize += members.Length;

                }

                // Seated and squad soldiers are excluded here because the vehicle and squad passes
                // already count them.
                if (entity.Human && entity.player.Number == Constants.IDPlayer && entity.squad == null && entity.Parent == null)

                {

                    forcesize += 1;

                }

            }



            if (squadmanager == null)

            {

                MessageBox.Show("SquadManager is null in getForceSize()");

                return -1;

            }

            for (int s = 0; s < squadmanager.getCount(); s++)

            {

                Squad squad = squadmanager.getSquad(s);

                if (squad == null)

                {

                    MessageBox.Show("Squad is null in getForceSize()");

                    return -1;

                }

                if (!squad.Crew && squad.player.Number == Constants.IDPlayer)

                {

                    forcesize += squad.Members.Count;

                }

            }



            return forcesize;

        }



        /// <summary>
        /// Size from the type alone; used where no entity exists yet, as in the purchase list and
        /// procurement.
        /// </summary>
        private static int getSizeFromEntityType(EntityType et)

        {

            return getSizeFromEntityType(et, null);

        }



        /// <summary>
        /// Depends only on the type's category, clamped to 1..5 and doubled, so sizes run from 2 to
        /// 10. Examples: category 0 gives 2, category 3 gives 6, category 7 gives 10. A null type
        /// counts as 0.
        /// </summary>
        private static int getSizeFromEntityType(EntityType et, Entity e)

        {

            if (et == null)

            {

                return 0;

            }

            int size = et.category;

            size = Math.Max(1, size);

            size = Math.Min(5, size);

            size *= 2;

            return size;

        }



        /// <summary>
        /// Buys one unit of the selected pool row. Support items skip the force-size rules;
        /// vehicles and squads over the cap cost value + max(value, force size), charged only after
        /// the player confirms. After a purchase the points are deducted, the row's Amount drops by
        /// one, its Cost is updated, and the tree is rebuilt.
        /// </summary>
        private void btnProcure_Click(object sender, EventArgs e)

        {

            if (this.listViewPool.SelectedItems.Count == 0)

            {

                MessageBox.Show("No item selected.", "Not Procured");

                return;

            }



            ListView.SelectedListViewItemCollection selectedItems = this.listViewPool.SelectedItems;

            string typename = selectedItems[0].Text;

            // Amount and price are read back from the row's cells, so the displayed numbers are
            // the ones enforced.
            int available = Convert.ToInt32(selectedItems[0].SubItems[1].Text);

            int value = Convert.ToInt32(selectedItems[0].SubItems[2].Text);

            int modifiedValue = value;



            if (available == 0)

            {

                MessageBox.Show("This item is not available.", "Not Procured");

                return;

            }

            // Compares the listed price only; any override surcharge is checked later.
            if (value > this._missiondata.Currency)

            {

                MessageBox.Show("This item is too expensive.", "Not Procured");

                return;

            }



            Player player = this._missiondata.getFirstPlayer();

            EntityManager entitymanager = this._missiondata.getEntityManager();

            SquadManager squadmanager = this._missiondata.getSquadManager();



            if (typename.Equals(closeAirSupportPoolString))

            {

                // Close air support is added to the allied player, so it is not counted in the
                // player's force size.
                Player allyplayer = this._missiondata.getPlayer(Constants.IDPlayerAlly);



                EntityType closeAirSupport = this._missiondata.getRandomAircraft(allyplayer);

                if (closeAirSupport != null)

                {

                    entitymanager.AddVehicle(closeAirSupport, allyplayer, false, true);

                }

                else

                {

                    // Without an aircraft the method returns before any points are taken.
                    return;

                }

            }

            else if (typename.Equals(offMapArtillerySupportPoolString))

            {

                // Artillery is only a counter on the mission, shown as battery nodes by
                // fillUnitTree.
                this._missiondata.PlayerOffMapArtillerySupport += 1;

            }

            else

            {

                int forcesize = getForceSize(this._missiondata);

                // Override price: the listed value plus the larger of that value and the current
                // force size. Example: value 60 with force 70 gives 60 + 70 = 130; value 80 with
                // force 30 gives 160.
                int cost = value + Math.Max(value, forcesize);



                // Refuses at once when the force is already over the cap and the override cannot
                // be afforded; an affordable override goes on to the size checks below.
                if (forcesize > maxForceSize && cost > this._missiondata.Currency)

                {

                    MessageBox.Show("Player force size limit exceeded.\nForce size is currently " + forcesize.ToString() + " and the maximum allowed is " + maxForceSize.ToString() + ".\nThe cost to override the authorized force limit and still procure this unit is " + cost.ToString() + ".Insufficient procurement points available to override.", "Not Procured");

                    return;

                }



                // Looked up by name and the player's nation; if no vehicle type matches, the name
                // is tried as a squad type.
                EntityType et = entitymanager.getEntityTypeFromName(typename, player.Nation.Id);

                if (et != null)

                {

                    int size = getSizeFromEntityType(et) + et.getOccupiedSeats().Count;

                    // Over the cap after adding this size, the player either cannot afford the
                    // override and is refused, or is asked to confirm paying it.
                    if (forcesize + size > maxForceSize)

                    {

                        if (cost > this._missiondata.Currency)

                        {

                            MessageBox.Show("Player force size limit would be exceeded by this procurement." +

                                "\nForce size is currently " + forcesize.ToString() + " and the maximum allowed is " + maxForceSize.ToString() + "." +

                                "\nThis procurement would increase the force size by " + size + "." +

                                "\nThe cost to override the authorized force limit and still procure this unit is " + cost.ToString() + "." +

                                "\nInsufficient procurement points available to override.", "Not Procured");

                            return;

                        }

                        else

                        {

                            DialogResult result = MessageBox.Show("Player force size limit would be exceeded by this procurement." +

                                "\nForce size is currently " + forcesize.ToString() + " and the maximum allowed is " + maxForceSize.ToString() + "." +

                                "\nThis procurement would increase the force size by " + size + "." +

                                "\nThe cost to override the authorized force limit and still procure this unit is " + cost.ToString() + "." +

                                "\nDo you wish to override the authorized force limit and procure this unit anyway?", "Force Size Limit Exceeded", MessageBoxButtons.YesNo);

                            if (result == DialogResult.No)

                            {

                                return;

                            }

                            else

                            {

                                // value becomes the charge deducted at the end; the Cost cell
                                // still gets the recomputed discounted price.
                                value = cost;

                            }

                        }

                    }



                    Entity addedVehicle = entitymanager.AddVehicle(et, player);

                    // Remembered so disbanding it in this same session hands it to the ally when
                    // crewed.
                    this._currentPurchases.Add(addedVehicle);



                    // Per-type purchase counts are kept in the campaign record, starting at 1 for
                    // a new name.
                    if (this._campaign.CampaignRecord.PlayerVehiclesPurchasedByType.ContainsKey(et.name))

                    {

                        this._campaign.CampaignRecord.PlayerVehiclesPurchasedByType[et.name]++;

                    }

                    else

                    {

                        this._campaign.CampaignRecord.PlayerVehiclesPurchasedByType.Add(et.name, 1);

                    }



                    // Computed after the add, so the new vehicle is counted. Example: base 100
                    // with none owned sells for 100, and the row then shows 95.
                    modifiedValue = CalculateDiscountedCost(this._missiondata, et);

                }

                else

                {

                    // Squad types are looked up by name alone, without a nation.
                    EntityType squad_et = squadmanager.getEntityTypeFromName(typename);

                    if (squad_et != null)

                    {

                        int size = squad_et.getMemberSize();

                        if (forcesize + size > maxForceSize)

                        {

                            if (cost > this._missiondata.Currency)

                            {

                                MessageBox.Show("Player force size limit would be exceeded by this procurement." +

                                    "\nForce size is currently " + forcesize.ToString() + " and the maximum allowed is " + maxForceSize.ToString() + "." +

                                    "\nThis procurement would increase the force size by " + size + "." +

                                    "\nThe cost to override the authorized force limit and still procure this unit is " + cost.ToString() + "." +

                                    "\nInsufficient procurement points available to override.", "Not Procured");

                                return;

                            }

                            else

                            {

                                DialogResult result = MessageBox.Show("Player force size limit would be exceeded by this procurement." +

                                    "\nForce size is currently " + forcesize.ToString() + " and the maximum allowed is " + maxForceSize.ToString() + "." +

                                    "\nThis procurement would increase the force size by " + size + "." +

                                    "\nThe cost to override the authorized force limit and still procure this unit is " + cost.ToString() + "." +

                                    "\nDo you wish to override the authorized force limit and procure this unit anyway?", "Force Size Limit Exceeded", MessageBoxButtons.YesNo);

                                if (result == DialogResult.No)

                                {

                                    return;

                                }

                                else

                                {

                                    value = cost;

                                }

                            }

                        }

                        squadmanager.AddSquad(squad_et, player);

                        // The record counts soldiers by the squad's member size, not by squads.
                        this._campaign.CampaignRecord.PlayerSoldiersPurchased += size;

                    }

                    else

                    {

                        MessageBox.Show("Error: " + typename + " not found.", "Type Not Found");

                        return;

                    }

                }

            }



            // Single deduction point for all successful branches; failures return earlier without
            // charging.
            this._missiondata.Currency -= value;



            // Availability exists only in this cell, so the row greys out at zero until the list
            // is rebuilt.
            available -= 1;

            if (available == 0)

            {

                selectedItems[0].ForeColor = Color.LightGray;

            }

            selectedItems[0].SubItems[1].Text = available.ToString();

            // For squads and support items modifiedValue is still the listed price, so their Cost
            // cell stays the same.
            selectedItems[0].SubItems[2].Text = modifiedValue.ToString();

            lblCurrency.Text = "Procurement Points: " + this._missiondata.Currency;



            fillUnitTreeAndUpdateLabel(treeUnits, this._missiondata);

        }



        /// <summary>
        /// Removes the selected unit after confirmation. Soldiers and squads give no points;
        /// own-nation vehicles refund 75%, and foreign ones refund 25%, or nothing when worth under
        /// 40. Some removed units go to the allied player instead of being deleted.
        /// </summary>
        private void btnDisband_Click(object sender, EventArgs e)

        {

            if (this.treeUnits.SelectedNode != null)

            {

                TreeNode node = this.treeUnits.SelectedNode;

                if (node != null)

                {

                    // Recipient for transferred vehicles and squads.
                    Player allyPlayer = this._missiondata.getPlayer(Constants.IDPlayerAlly);



                    // For member nodes this is the vehicle or squad index before 'h'; for the
                    // other nodes it is the entity, squad or battery number.
                    int index = getUnitIndex(node);

                    // A soldier inside a squad or a vehicle's crew is released alone.

                    if (node.Name.IndexOf("h") > 0)

                    {

                        EntityManager entitymanager = this._missiondata.getEntityManager();

                        // Member nodes under a vehicle resolve to its Crew squad, those under a
                        // squad to the squad itself.
                        Squad squad = node.Name.StartsWith("e") ? entitymanager.getEntity(index).Crew : this._missiondata.getSquadManager().getSquad(index);

                        Entity human = squad.Members[getMemberIndex(node)];

                        DialogResult result = MessageBox.Show("You do not receive any procurement points for releasing a soldier.\nAre you sure you want to release this soldier for 0 points?", "Release Soldier?", MessageBoxButtons.YesNo);

                        if (result == DialogResult.Yes)

                        {

                            squad.RemoveMember(human);

                            // The soldier leaves its squad before the entity is removed.
                            entitymanager.RemoveEntityOnly(human);

                            displayUnitInfo(this._missiondata, null, this.picUnit, this.txtUnit);

                        }

                    }

                    else if (node.Name.StartsWith("e"))

                    {

                        EntityManager entitymanager = this._missiondata.getEntityManager();

                        Entity entity = entitymanager.getEntity(index);

                        EntityType entitytype = entitymanager.getEntityType(index);



                        // Defaults to No, so a vehicle without a type, or an aircraft, is left
                        // untouched.
                        DialogResult result = DialogResult.No;

                        int value = 0;

                        if (entitytype != null)

                        {

                            if (entitytype.category == Categories.Air)

                            {

                                MessageBox.Show("You cannot disband a close air support mission.", "Unable to Disband");

                            }

                            else if (entitytype.nation == this._missiondata.getFirstPlayer().Nation.Id)

                            {

                                // Convert.ToInt32 rounds halves to even: value 50 × 0.75 = 37.5
                                // gives 38, value 30 gives 22.5, which becomes 22.
                                value = Convert.ToInt32(entitytype.value * 0.75);

                                result = MessageBox.Show("Are you sure you want to disband this unit for " + value + " points?", "Disband Unit?", MessageBoxButtons.YesNo);

                            }

                            else if (entitytype.value < 40)

                            {

                                // Foreign equipment worth under 40 is released for nothing.
                                result = MessageBox.Show("You do not receive any procurement points for disbanding inexpensive foreign equipment.\nAre you sure you want to disband this unit for 0 points?", "Disband Unit?", MessageBoxButtons.YesNo);

                            }

                            else

                            {

                                // Other foreign equipment refunds a quarter: value 100 gives 25.
                                value = Convert.ToInt32(entitytype.value * 0.25);

                                result = MessageBox.Show("Are you sure you want to disband this unit for " + value + " points?", "Disband Unit?", MessageBoxButtons.YesNo);

                            }

                        }

                        if (result == DialogResult.Yes)

                        {

                            // A crewed vehicle bought in this session always goes to the ally; any
                            // other crewed vehicle does so on a coin flip; uncrewed ones are
                            // removed.
                            if (entitymanager.IsEntityCrewed(index) && (this._currentPurchases.Contains(entity) || Campaign.random.Next(2) == 0))

                            {

                                entitymanager.TransferEntity(index, allyPlayer);

                            }

                            else

                            {

                                entitymanager.RemoveEntity(index);

                            }

                            // Points are added only after confirmation, and only the refund chosen
                            // above.
                            this._missiondata.Currency += value;

                            this.lblCurrency.Text = "Procurement Points: " + this._missiondata.Currency;

                            displayUnitInfo(this._missiondata, null, this.picUnit, this.txtUnit);

                        }

                    }

                    else if (node.Name.StartsWith("s"))

                    {

                        SquadManager squadmanager = this._missiondata.getSquadManager();



                        DialogResult result = MessageBox.Show("You do not receive any procurement points for disbanding a squad.\nAre you sure you want to disband this squad for 0 points?", "Disband Squad?", MessageBoxButtons.YesNo);



                        if (result == DialogResult.Yes)

                        {

                            // Coin flip: the squad either joins the ally or is removed.
                            if (Campaign.random.Next(2) == 0)

                            {

                                squadmanager.TransferSquad(index, allyPlayer);

                            }

                            else

                            {

                                squadmanager.RemoveSquad(index);

                            }

                            displayUnitInfo(this._missiondata, null, this.picUnit, this.txtUnit);

                        }

                    }

                    else if (node.Name.StartsWith("h"))

                    {

                        EntityManager entitymanager = this._missiondata.getEntityManager();

                        Entity entity = entitymanager.getEntity(index);

                        EntityType entitytype = entitymanager.getEntityTypeFromType(entity.Type);



                        DialogResult result = MessageBox.Show("You do not receive any procurement points for releasing a soldier.\nAre you sure you want to release this soldier for 0 points?", "Release Soldier?", MessageBoxButtons.YesNo);

                        if (result == DialogResult.Yes)

                        {

                            // Loose soldier nodes carry the entity index, so it is removed
                            // directly.
                            entitymanager.RemoveEntity(index);

                            displayUnitInfo(this._missiondata, null, this.picUnit, this.txtUnit);

                        }

                    }

                    else if (node.Text.Contains(offMapArtillerySupportString))

                    {

                        // Battery nodes have no entity, so they cannot be removed here.
                        MessageBox.Show("You cannot disband an off-map artillery support battery.", "Unable to Disband");

                    }

                    // Rebuilt after every branch, refusals included, so the node names stay in
                    // line with current indices.
                    fillUnitTreeAndUpdateLabel(treeUnits, this._missiondata);

                }

            }

        }



        private void btnDetails_Click(object sender, EventArgs e)

        {

            // A double-click in the tree comes here too, so the disabled button is checked.
            if (this.btnDetails.Enabled && this.treeUnits.SelectedNode != null)

            {

                TreeNode node = this.treeUnits.SelectedNode;

                if (node != null)

                {

                    // Member nodes reuse this index as the vehicle or squad index before the
                    // member index is taken below.
                    int index = getUnitIndex(node);

                    EntityManager entitymanager = this._missiondata.getEntityManager();

                    if (node.Name.IndexOf("h") > 0)

                    {

                        Squad squad = null;

                        if (node.Name.StartsWith("e"))

                        {

                            Entity entity = entitymanager.getEntity(index);

                            squad = entity.Crew;

                        }

                        else if (node.Name.StartsWith("s"))

                        {

                            SquadManager squadmanager = this._missiondata.getSquadManager();

                            squad = squadmanager.getSquad(index);

                        }

                        index = getMemberIndex(node);

                        if (index != -1 && squad != null)

                        {

                            Entity human = squad.getMember(index);

                            // The dialog gets the current points and the entity; after it closes,
                            // the points are read back from it, so anything spent inside it is
                            // kept.
                            frmDetails detailsdialog = new frmDetails(human, null, this._missiondata.Currency, this._campaign.MapManager, this._missiondata.getFirstPlayer().Nation, this._campaign.Settings);

                            detailsdialog.ShowDialog();



                            human = detailsdialog.getEntity();

                            this._missiondata.Currency = detailsdialog.getCurrency();

                            this.lblCurrency.Text = "Procurement Points: " + this._missiondata.Currency;

                        }

                    }

                    else if (node.Name.StartsWith("e"))

                    {

                        Entity entity = entitymanager.getEntity(index);

                        EntityType entitytype = entitymanager.getEntityType(index);

                        frmDetails detailsdialog = new frmDetails(entity, entitytype, this._missiondata.Currency, this._campaign.MapManager, this._missiondata.getFirstPlayer().Nation, this._campaign.Settings);

                        // Vehicles are opened together with their type; member soldiers above are
                        // opened without one.
                        detailsdialog.ShowDialog();



                        entity = detailsdialog.getEntity();

                        this._missiondata.Currency = detailsdialog.getCurrency();

                        this.lblCurrency.Text = "Procurement Points: " + this._missiondata.Currency;

                    }

                    else if (node.Name.StartsWith("h"))

                    {

                        Entity entity = entitymanager.getEntity(index);

                        EntityType entitytype = entitymanager.getEntityTypeFromType(entity.Type);

                        frmDetails detailsdialog = new frmDetails(entity, entitytype, this._missiondata.Currency, this._campaign.MapManager, this._missiondata.getFirstPlayer().Nation, this._campaign.Settings);

                        detailsdialog.ShowDialog();



                        entity = detailsdialog.getEntity();

                        this._missiondata.Currency = detailsdialog.getCurrency();

                        this.lblCurrency.Text = "Procurement Points: " + this._missiondata.Currency;

                    }

                }

            }

            // Repaints the control whether or not a dialog was shown.
            this.Refresh();

        }



        /// <summary>
        /// Shows a picture and description for a tree node in the given picture box and text box.
        /// Passing null only clears them, which the disband handler uses after removing a unit.
        /// </summary>
        public static void displayUnitInfo(MissionData missiondata, TreeNode treenode, PictureBox picturebox, TextBox textbox)

        {

            // Every picture shown here was loaded for it alone.

            if (picturebox.Image != null)

                picturebox.Image.Dispose();

            // Cleared before any lookup, so an unmatched node leaves both controls empty.
            picturebox.Image = null;

            textbox.Text = null;



            if (treenode != null)

            {

                int index = getUnitIndex(treenode);

                EntityManager entitymanager = missiondata.getEntityManager();



                // Any name with 'h' takes this branch; only "e"- or "s"-prefixed member names
                // resolve a squad here.
                if (treenode.Name.IndexOf("h") > -1)

                {

                    Squad squad = null;

                    if (treenode.Name.StartsWith("e"))

                    {

                        Entity entity = entitymanager.getEntity(index);

                        squad = entity.Crew;

                    }

                    else if (treenode.Name.StartsWith("s"))

                    {

                        SquadManager squadmanager = missiondata.getSquadManager();

                        squad = squadmanager.getSquad(index);

                    }



                    index = getMemberIndex(treenode);

                    if (index != -1 && squad != null)

                    {

                        EntityType humantype = entitymanager.getEntityTypeFromType(squad.getMember(index).Type);

                        if (humantype != null)

                        {

                            string picture_filename = null;

                            if (humantype.picture != null)

                            {

                                // With no picture set the path stays null, and File.Exists(null)
                                // is false, so no image is loaded.
                                picture_filename = frmMain.startupPath + "\\" + humantype.picture;

                            }

                            if (File.Exists(picture_filename))

                            {

                                picturebox.Image = ImageHandler.LoadBitmap(picture_filename);

                            }

                            // TrimEnd with an empty array trims trailing white space before the
                            // service dates are appended.
                            textbox.Text = humantype.description.TrimEnd(new char[0]) + formatDatesofService(humantype);

                        }

                        return;

                    }

                }

                else

                {

                    // Tested before the "e" check because allied aircraft nodes are also named
                    // "e"+index.
                    if (treenode.Text.Contains(closeAirSupportString))

                    {

                        string filename = frmMain.startupPath + "\\icon\\AirSupport.jpg";



                        if (File.Exists(filename))

                        {

                            picturebox.Image = ImageHandler.LoadBitmap(filename);

                        }



                        textbox.Text = "Close air support mission";

                        return;

                    }

                    else if (treenode.Text.Contains(offMapArtillerySupportString))

                    {

                        string filename = frmMain.startupPath + "\\icon\\ArtillerySupport.jpg";



                        if (File.Exists(filename))

                        {

                            picturebox.Image = ImageHandler.LoadBitmap(filename);

                        }



                        textbox.Text = "Off-map artillery battery";

                        return;

                    }

                    else if (treenode.Name.StartsWith("e"))

                    {

                        Entity entity = entitymanager.getEntity(index);

                        EntityType entitytype = entitymanager.getEntityType(index);

                        if (entitytype != null && entitytype.category != Categories.Air)

                        {

                            // Image search order: the type's own picture if set, else
                            // icon\<type>.jpg; if that file is missing, icon\<type>_01.bmp.
                            string picture_filename = frmMain.startupPath + "\\icon\\" + entitytype.type + ".jpg";

                            if (entitytype.picture != null)

                            {

                                picture_filename = frmMain.startupPath + "\\" + entitytype.picture;

                            }

                            if (!File.Exists(picture_filename))

                            {

                                picture_filename = frmMain.startupPath + "\\icon\\" + entitytype.type + "_01.bmp";

                            }

                            if (File.Exists(picture_filename))

                            {

                                picturebox.Image = ImageHandler.LoadBitmap(picture_filename);

                            }

                            textbox.Text = entitytype.description.TrimEnd(new char[0]) + formatDatesofService(entitytype);

                        }

                        return;

                    }

                }

            }

        }



        /// <summary>
        /// Selecting any tree node refreshes the unit picture and description.
        /// </summary>
        private void treeUnits_AfterSelect(object sender, TreeViewEventArgs e)

        {

            if (this.treeUnits.SelectedNode != null)

            {

                TreeNode node = this.treeUnits.SelectedNode;

                displayUnitInfo(this._missiondata, node, this.picUnit, this.txtUnit);

            }

        }



        /// <summary>
        /// Selects the node under the cursor for any button press, clearing the selection on empty
        /// space, and starts a drag only for soldier nodes (names containing 'h'). DoDragDrop does
        /// not return until the drag ends.
        /// </summary>
        private void treeUnits_MouseDown(object sender, MouseEventArgs e)

        {

            TreeView tv = (TreeView)sender;

            TreeNode src = tv.GetNodeAt(e.X, e.Y);

            tv.SelectedNode = src;

            if (src != null)

            {

                if (src.Name.IndexOf("h") > -1)

                {

                    // The drag carries a clone; the drop handler reads only its Name to find the
                    // soldier again.
                    tv.DoDragDrop(src.Clone(), DragDropEffects.Move);

                }

            }

        }



        /// <summary>
        /// Allows a move only over non-soldier nodes and selects them as feedback; with no node
        /// under the cursor the effect stays None, so no drop happens there.
        /// </summary>
        private void treeUnits_DragOver(object sender, DragEventArgs e)

        {

            TreeView tv = (TreeView)sender;

            e.Effect = DragDropEffects.None;

            if (e.Data.GetData(typeof(TreeNode)) != null)

            {

                Point p = new Point(e.X, e.Y);

                // DragEventArgs gives screen coordinates, so they are converted before
                // hit-testing.
                p = tv.PointToClient(p);

                TreeNode destination = tv.GetNodeAt(p);

                if (destination != null)

                {

                    if (destination.Name.IndexOf("h") == -1)

                    {

                        e.Effect = DragDropEffects.Move;

                        tv.SelectedNode = destination;

                    }

                }

            }

        }



        /// <summary>
        /// Moves a dragged soldier into a squad or a vehicle crew. The soldier is found again from
        /// the source node name, taken out of any squad it was in, and then linked to the
        /// destination; the tree is rebuilt afterwards.
        /// </summary>
        private void treeUnits_DragDrop(object sender, DragEventArgs e)

        {

            TreeView tv = (TreeView)sender;

            Point p = new Point(e.X, e.Y);

            p = tv.PointToClient(p);

            TreeNode destination = tv.GetNodeAt(p);



            // Squad headers: the name contains 's' but no 'h'.
            if ((destination.Name.IndexOf("s") > -1) && (destination.Name.IndexOf("h") == -1))

            {

                TreeNode src = (TreeNode)(e.Data.GetData(typeof(TreeNode)));

                int destinationIndex = getUnitIndex(destination);



                EntityManager entitymanager = this._missiondata.getEntityManager();

                SquadManager squadmanager = this._missiondata.getSquadManager();

                Squad destinationSquad = squadmanager.getSquad(destinationIndex);

                // The limit is checked before the soldier leaves the old squad, so a full squad
                // refuses with nothing changed.
                if (destinationSquad.Members.Count > 7)

                {

                    MessageBox.Show("Cannot add more than 8 soldiers to a squad", "Squad Full");

                    return;

                }



                if (src.Name.IndexOf("h") > -1)

                {

                    if (destination.Name.IndexOf("h") == -1)

                    {

                        int srcIndex = getUnitIndex(src);

                        Entity human = null;



                        // "s" members resolve through their squad, "e" members through the
                        // vehicle's Crew, and anything else as a loose soldier by entity index.
                        if (src.Name.StartsWith("s"))

                        {

                            Squad squad = squadmanager.getSquad(srcIndex);

                            int j = getMemberIndex(src);

                            if (j != -1 && squad != null)

                            {

                                human = squad.getMember(j);

                            }

                        }

                        else if (src.Name.StartsWith("e"))

                        {

                            Entity entity = entitymanager.getEntity(srcIndex);

                            Squad crew = entity.Crew;

                            int j = getMemberIndex(src);

                            if (j != -1 && crew != null)

                            {

                                human = crew.getMember(j);

                            }

                        }

                        else

                        {

                            human = entitymanager.getEntity(srcIndex);

                        }



                        if (human != null && human.squad != null)

                        {

                            human.squad.RemoveMember(human);

                        }



                        // Seat and Parent are cleared so squadToNodes and getForceSize no longer
                        // count the soldier under a vehicle.
                        human.Seat = null;

                        human.Parent = null;



                        destinationSquad.AddMember(human);



                        fillUnitTreeAndUpdateLabel(treeUnits, this._missiondata);

                    }

                }

            }

            else if (destination.Name.StartsWith("e") && destination.Name.IndexOf("h") == -1)

            {

                // Vehicle headers; the seat check below runs before the soldier is touched.
                TreeNode src = (TreeNode)(e.Data.GetData(typeof(TreeNode)));

                int destinationIndex = getUnitIndex(destination);



                EntityManager entitymanager = this._missiondata.getEntityManager();

                SquadManager squadmanager = this._missiondata.getSquadManager();



                Entity destinationVehicle = entitymanager.getEntity(destinationIndex);

                Squad destinationCrew = destinationVehicle.Crew;

                List<string> availableSeats = entitymanager.getAvailableSeats(destinationIndex);

                if (availableSeats.Count < 1)

                {

                    MessageBox.Show("Cannot add more soldiers to this crew", "Crew Full");

                    return;

                }



                if (src.Name.IndexOf("h") > -1)

                {

                    if (destination.Name.IndexOf("h") == -1)

                    {

                        int srcIndex = getUnitIndex(src);

                        Entity human = null;



                        if (src.Name.StartsWith("s"))

                        {

                            Squad squad = squadmanager.getSquad(srcIndex);

                            int j = getMemberIndex(src);

                            if (j != -1 && squad != null)

                            {

                                human = squad.getMember(j);

                            }

                        }

                        else if (src.Name.StartsWith("e"))

                        {

                            Entity entity = entitymanager.getEntity(srcIndex);

                            Squad crew = entity.Crew;

                            int j = getMemberIndex(src);

                            if (j != -1 && crew != null)

                            {

                                human = crew.getMember(j);

                            }

                        }

                        else

                        {

                            human = entitymanager.getEntity(srcIndex);

                        }



                        if (human != null && human.squad != null)

                        {

                            human.squad.RemoveMember(human);

                        }



                        // Takes the first free seat; with no Crew squad the Parent link alone
                        // places the soldier under the vehicle.
                        human.Seat = availableSeats[0];

                        human.Parent = destinationVehicle;

                        if (destinationCrew != null)

                        {

                            destinationCrew.AddMember(human);

                        }



                        fillUnitTreeAndUpdateLabel(treeUnits, this._missiondata);

                    }

                }

            }

        }



        /// <summary>
        /// Shows the picture and description for the selected pool row. The name is tried as a
        /// vehicle type, then as a squad type, then against the two support texts; a later match
        /// overwrites what an earlier one set.
        /// </summary>
        private void listViewPool_SelectedIndexChanged(object sender, EventArgs e)

        {

            if (picPool.Image != null)

                picPool.Image.Dispose();

            picPool.Image = null;

            txtPool.Text = null;



            // With nothing selected only the clearing above happens.
            if (this.listViewPool.SelectedItems.Count == 0)

            {

                return;

            }



            ListView.SelectedListViewItemCollection selectedItems = this.listViewPool.SelectedItems;

            string typename = selectedItems[0].Text;



            EntityManager entitymanager = this._missiondata.getEntityManager();

            // Vehicle lookup uses the first player's nation, as btnProcure_Click does.
            EntityType et = entitymanager.getEntityTypeFromName(typename, this._missiondata.getFirstPlayer().Nation.Id);

            if (et != null)

            {

                string picture_filename = frmMain.startupPath + "\\icon\\" + et.type + ".jpg";

                if (et.picture != null)

                {

                    picture_filename = frmMain.startupPath + "\\" + et.picture;

                }

                if (!File.Exists(picture_filename))

                {

                    picture_filename = frmMain.startupPath + "\\icon\\" + et.type + "_01.bmp";

                }

                if (File.Exists(picture_filename))

                {

                    picPool.Image = ImageHandler.LoadBitmap(picture_filename);

                }

                txtPool.Text = et.description.TrimEnd(new char[0]) + formatDatesofService(et);

            }



            SquadManager squadmanager = this._missiondata.getSquadManager();

            et = squadmanager.getEntityTypeFromName(typename);

            if (et != null)

            {

                string file = frmMain.startupPath + "\\" + et.picture;

                if (File.Exists(file))

                {

                    // Squad pictures are loaded with the Bitmap constructor rather than
                    // ImageHandler.LoadBitmap; a null picture leaves a directory path that
                    // File.Exists rejects.
                    picPool.Image = new System.Drawing.Bitmap(file);

                }

                txtPool.Text = et.description.TrimEnd(new char[0]) + formatDatesofService(et);

            }

            // Support rows show their row text as description.
            if (typename.Contains(closeAirSupportString))

            {

                string filename = frmMain.startupPath + "\\icon\\AirSupport.jpg";

                if (File.Exists(filename))

                {

                    picPool.Image = ImageHandler.LoadBitmap(filename);

                }

                txtPool.Text = typename;

            }

            if (typename.Contains(offMapArtillerySupportString))

            {

                string filename = frmMain.startupPath + "\\icon\\ArtillerySupport.jpg";

                if (File.Exists(filename))

                {

                    picPool.Image = ImageHandler.LoadBitmap(filename);

                }

                txtPool.Text = typename;

            }

        }



        /// <summary>
        /// Adds a "Dates of Service" block only when both dates are later than the default value
        /// below, formatted with the culture's year-month pattern ("y"); otherwise it returns an
        /// empty string.
        /// </summary>
        private static string formatDatesofService(EntityType et)

        {

            DateTime defaultdate = new DateTime(1900, 1, 1);

            if (et.startdate > defaultdate && et.enddate > defaultdate)

            {

                return Environment.NewLine + "Dates of Service:" + Environment.NewLine + "\t" +

                    et.startdate.ToString("y") + " - " + et.enddate.ToString("y");

            }

            return string.Empty;

        }



        /// <summary>
        /// Adds an empty squad for free; it adds nothing to force size until soldiers are dragged
        /// or recruited into it.
        /// </summary>
        private void btnAddSquad_Click(object sender, EventArgs e)

        {

            SquadManager squadmanager = this._missiondata.getSquadManager();

            squadmanager.AddSquad(this._missiondata.getFirstPlayer());

            fillUnitTreeAndUpdateLabel(treeUnits, this._missiondata);

        }



        /// <summary>
        /// Resets the selected node's inventories and shows any refusal text ResetInventory
        /// returns.
        /// </summary>
        private void btnInventory_Click(object sender, EventArgs e)

        {

            if (this.treeUnits.SelectedNode != null)

            {

                TreeNode node = this.treeUnits.SelectedNode;

                string message = ResetInventory(node);

                if (!string.IsNullOrEmpty(message))

                {

                    MessageBox.Show(message);

                }

            }

            this.Refresh();

        }



        /// <summary>
        /// Walks only the top-level nodes; ResetInventory recurses into vehicle children itself.
        /// Any returned text, from one refusal or several, gives the same summary message.
        /// </summary>
        private void btnResetAll_Click(object sender, EventArgs e)

        {

            if (this.treeUnits.Nodes.Count > 0)

            {

                string message = string.Empty;

                foreach (TreeNode tn in this.treeUnits.Nodes)

                {

                    message += ResetInventory(tn);

                }

                if (string.IsNullOrEmpty(message))

                {

                    MessageBox.Show("All inventories reset");

                }

                else

                {

                    MessageBox.Show("Some inventories could not be reset due to foreign equipment");

                }

            }

            this.Refresh();

        }



        /// <summary>
        /// Sets Inventory to null for the soldier, vehicle, crew or squad behind a node and returns
        /// refusal text, concatenated across recursive calls. A foreign vehicle keeps its
        /// inventory, but its crew are still reset.
        /// </summary>
        private string ResetInventory(TreeNode tn)

        {

            string message = string.Empty;



            if (tn != null)

            {

                int index = getUnitIndex(tn);

                EntityManager entitymanager = this._missiondata.getEntityManager();

                // Member nodes only; loose soldiers ("h9") have 'h' at position 0 and go to the
                // last branch.
                if (tn.Name.IndexOf("h") > 0)

                {

                    Squad squad = null;

                    if (tn.Name.StartsWith("e"))

                    {

                        Entity entity = entitymanager.getEntity(index);

                        squad = entity.Crew;

                    }

                    else if (tn.Name.StartsWith("s"))

                    {

                        SquadManager squadmanager = this._missiondata.getSquadManager();

                        squad = squadmanager.getSquad(index);

                    }



                    index = getMemberIndex(tn);

                    if (index != -1 && squad != null)

                    {

                        Entity human = squad.getMember(index);

                        human.Inventory = null;

                    }

                }

                else

                {

                    if (tn.Name.StartsWith("e"))

                    {

                        Entity entity = entitymanager.getEntity(index);

                        Squad crew = entity.Crew;



                        EntityType et = entitymanager.getEntityType(index);

                        // Foreign means the type's nation differs from the owner's nation, the
                        // same test fillUnitTree uses to show "(captured)".
                        if (et != null && et.nation != entity.player.Nation.Id)

                        {

                            message = "You cannot resupply foreign equipment.";

                        }

                        else

                        {

                            entity.Inventory = null;

                        }



                        if (crew != null)

                        {

                            foreach (Entity e in crew.Members)

                            {

                               e.Inventory = null;

                            }

                        }

                        // Seated soldiers without a Crew squad hang under the vehicle's node too.

                        foreach (TreeNode child in tn.Nodes)

                        {

                            message += ResetInventory(child);

                        }

                    }

                    else if (tn.Name.StartsWith("s"))

                    {

                        // Every member of a non-crew squad is reset together.
                        SquadManager squadmanager = this._missiondata.getSquadManager();

                        Squad squad = squadmanager.getSquad(index);

                        foreach (Entity e in squad.Members)

                        {

                            e.Inventory = null;

                        }

                    }

                    else if (tn.Name.StartsWith("h"))

                    {

                        // Loose soldier nodes carry the entity index.
                        Entity entity = entitymanager.getEntity(index);

                        entity.Inventory = null;

                    }

                }

            }

            return message;

        }



        /// <summary>
        /// A right-click selects the node under the cursor and opens the recruit menu only on squad
        /// or vehicle headers, the two targets contextMenuPurchase_MouseClick handles.
        /// </summary>
        private void treeUnits_MouseUp(object sender, MouseEventArgs e)

        {

            if (e.Button == MouseButtons.Right)

            {

                this.treeUnits.SelectedNode = this.treeUnits.GetNodeAt(e.X, e.Y);

                TreeNode node = this.treeUnits.SelectedNode;



                if (node != null && node.Name != null)

                {

                    if ((node.Name.IndexOf("s") > -1 && node.Name.IndexOf("h") == -1) || (node.Name.StartsWith("e") && node.Name.IndexOf("h") == -1))

                    {

                        this.contextMenuPurchase.Show(this.treeUnits, e.Location);

                    }

                }

            }

        }



        #region formatting

        /// <summary>
        /// Holds the context menu so Dispose releases it.
        /// </summary>
        private IContainer components = null;

        private Button btnAddSquad;

        private Label lblDragDrop;

        private TextBox txtPool;

        private TextBox txtUnit;

        private PictureBox picPool;

        private PictureBox picUnit;

        private Button btnDetails;

        private Label lblCurrency;

        private Button btnDisband;

        private Button btnProcure;

        private Label lblPool;

        private Label lblUnits;

        private ListView listViewPool;

        private TreeView treeUnits;

        /// <summary>
        /// Public; this class attaches no Click handler to it.
        /// </summary>
        public Button btnDone;

        private Button btnInventory;

        private ContextMenuStrip contextMenuPurchase;

        private Button btnResetAll;



        /// <summary>
        /// Disposes the components container before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)

        {

            if (disposing && components != null)

            {

                components.Dispose();

            }

            base.Dispose(disposing);

        }



        /// <summary>
        /// Besides layout, this wires the handlers: tree double-click goes to btnDetails_Click,
        /// drag and drop needs AllowDrop on the tree, and MultiSelect off on the pool list means
        /// SelectedItems[0] is the only selection.
        /// </summary>
        private void InitializeComponent()

        {

            this.components = new System.ComponentModel.Container();

            this.txtPool = new System.Windows.Forms.TextBox();

            this.txtUnit = new System.Windows.Forms.TextBox();

            this.lblCurrency = new System.Windows.Forms.Label();

            this.listViewPool = new System.Windows.Forms.ListView();

            this.treeUnits = new System.Windows.Forms.TreeView();

            this.lblUnits = new System.Windows.Forms.Label();

            this.contextMenuPurchase = new System.Windows.Forms.ContextMenuStrip(this.components);

            this.picPool = new System.Windows.Forms.PictureBox();

            this.btnInventory = new System.Windows.Forms.Button();

            this.picUnit = new System.Windows.Forms.PictureBox();

            this.btnProcure = new System.Windows.Forms.Button();

            this.btnDetails = new System.Windows.Forms.Button();

            this.lblDragDrop = new System.Windows.Forms.Label();

            this.btnAddSquad = new System.Windows.Forms.Button();

            this.btnDone = new System.Windows.Forms.Button();

            this.lblPool = new System.Windows.Forms.Label();

            this.btnDisband = new System.Windows.Forms.Button();

            this.btnResetAll = new System.Windows.Forms.Button();

            ((System.ComponentModel.ISupportInitialize)(this.picPool)).BeginInit();

            ((System.ComponentModel.ISupportInitialize)(this.picUnit)).BeginInit();

            this.SuspendLayout();

            //

            // txtPool

            //

            this.txtPool.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)

            | System.Windows.Forms.AnchorStyles.Right)));

            this.txtPool.Location = new System.Drawing.Point(477, 295);

            this.txtPool.Multiline = true;

            this.txtPool.Name = "txtPool";

            this.txtPool.ReadOnly = true;

            this.txtPool.Size = new System.Drawing.Size(154, 167);

            this.txtPool.TabIndex = 29;

            this.txtPool.TabStop = false;

            this.txtPool.WordWrap = false;

            //

            // txtUnit

            //

            this.txtUnit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));

            this.txtUnit.Location = new System.Drawing.Point(160, 355);

            this.txtUnit.Multiline = true;

            this.txtUnit.Name = "txtUnit";

            this.txtUnit.ReadOnly = true;

            this.txtUnit.Size = new System.Drawing.Size(154, 167);

            this.txtUnit.TabIndex = 28;

            this.txtUnit.TabStop = false;

            this.txtUnit.WordWrap = false;

            //

            // lblCurrency

            //

            this.lblCurrency.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));

            this.lblCurrency.AutoSize = true;

            this.lblCurrency.Location = new System.Drawing.Point(431, 10);

            this.lblCurrency.MinimumSize = new System.Drawing.Size(200, 13);

            this.lblCurrency.Name = "lblCurrency";

            this.lblCurrency.Size = new System.Drawing.Size(200, 13);

            this.lblCurrency.TabIndex = 22;

            this.lblCurrency.Text = "Procurement Points: 0";

            this.lblCurrency.TextAlign = System.Drawing.ContentAlignment.TopRight;

            //

            // listViewPool

            //

            this.listViewPool.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)

            | System.Windows.Forms.AnchorStyles.Left)

            | System.Windows.Forms.AnchorStyles.Right)));

            this.listViewPool.FullRowSelect = true;

            this.listViewPool.HideSelection = false;

            this.listViewPool.Location = new System.Drawing.Point(331, 26);

            this.listViewPool.MultiSelect = false;

            this.listViewPool.Name = "listViewPool";

            this.listViewPool.Size = new System.Drawing.Size(300, 263);

            this.listViewPool.TabIndex = 1;

            this.listViewPool.UseCompatibleStateImageBehavior = false;

            this.listViewPool.View = System.Windows.Forms.View.SmallIcon;

            this.listViewPool.SelectedIndexChanged += new System.EventHandler(this.listViewPool_SelectedIndexChanged);

            //

            // treeUnits

            //

            this.treeUnits.AllowDrop = true;

            this.treeUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)

            | System.Windows.Forms.AnchorStyles.Left)));

            this.treeUnits.FullRowSelect = true;

            this.treeUnits.HideSelection = false;

            this.treeUnits.Location = new System.Drawing.Point(14, 26);

            this.treeUnits.Name = "treeUnits";

            this.treeUnits.Size = new System.Drawing.Size(300, 217);

            this.treeUnits.TabIndex = 3;

            this.treeUnits.AfterSelect += new TreeViewEventHandler(this.treeUnits_AfterSelect);

            this.treeUnits.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeUnits_DragDrop);

            this.treeUnits.DragOver += new System.Windows.Forms.DragEventHandler(this.treeUnits_DragOver);

            this.treeUnits.DoubleClick += new System.EventHandler(this.btnDetails_Click);

            this.treeUnits.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeUnits_MouseDown);

            this.treeUnits.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeUnits_MouseUp);

            //

            // lblUnits

            //

            this.lblUnits.Location = new System.Drawing.Point(11, 10);

            this.lblUnits.Name = "lblUnits";

            this.lblUnits.Size = new System.Drawing.Size(303, 13);

            this.lblUnits.TabIndex = 18;

            this.lblUnits.Text = "Player Units";

            //

            // contextMenuPurchase

            //

            this.contextMenuPurchase.Name = "contextMenuPurchase";

            this.contextMenuPurchase.Size = new System.Drawing.Size(61, 4);

            //

            // picPool

            //

            this.picPool.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));

            this.picPool.Location = new System.Drawing.Point(331, 295);

            this.picPool.Name = "picPool";

            this.picPool.Size = new System.Drawing.Size(140, 167);

            this.picPool.TabIndex = 27;

            this.picPool.TabStop = false;

            //

            // btnInventory

            //

            this.btnInventory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));

            this.btnInventory.Image = global::CampaignGenerator.Properties.Resources.icon_reset_inventory;

            this.btnInventory.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.btnInventory.Location = new System.Drawing.Point(14, 268);

            this.btnInventory.Name = "btnInventory";

            this.btnInventory.Size = new System.Drawing.Size(300, 23);

            this.btnInventory.TabIndex = 4;

            this.btnInventory.Text = "Reset Selected to Default Loadout (Clears Inventories)";

            this.btnInventory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.btnInventory.UseVisualStyleBackColor = true;

            this.btnInventory.Click += new System.EventHandler(this.btnInventory_Click);

            //

            // picUnit

            //

            this.picUnit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));

            this.picUnit.Location = new System.Drawing.Point(14, 355);

            this.picUnit.Name = "picUnit";

            this.picUnit.Size = new System.Drawing.Size(140, 167);

            this.picUnit.TabIndex = 26;

            this.picUnit.TabStop = false;

            //

            // btnProcure

            //

            this.btnProcure.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));

            this.btnProcure.Image = global::CampaignGenerator.Properties.Resources.icon_buy;

            this.btnProcure.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.btnProcure.Location = new System.Drawing.Point(331, 470);

            this.btnProcure.Name = "btnProcure";

            this.btnProcure.Size = new System.Drawing.Size(303, 23);

            this.btnProcure.TabIndex = 2;

            this.btnProcure.Text = "Procure Selected Equipment or Squad";

            this.btnProcure.UseVisualStyleBackColor = true;

            this.btnProcure.Click += new System.EventHandler(this.btnProcure_Click);

            //

            // btnDetails

            //

            this.btnDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));

            this.btnDetails.Image = global::CampaignGenerator.Properties.Resources.icon_details;

            this.btnDetails.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.btnDetails.Location = new System.Drawing.Point(160, 326);

            this.btnDetails.Name = "btnDetails";

            this.btnDetails.Size = new System.Drawing.Size(154, 23);

            this.btnDetails.TabIndex = 8;

            this.btnDetails.Text = "View Unit Details";

            this.btnDetails.UseVisualStyleBackColor = true;

            this.btnDetails.Click += new System.EventHandler(this.btnDetails_Click);

            //

            // lblDragDrop

            //

            this.lblDragDrop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));

            this.lblDragDrop.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelPurchase_DragDropInstructions", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));

            this.lblDragDrop.Location = new System.Drawing.Point(11, 246);

            this.lblDragDrop.Name = "lblDragDrop";

            this.lblDragDrop.Size = new System.Drawing.Size(303, 19);

            this.lblDragDrop.TabIndex = 30;

            this.lblDragDrop.Text = global::CampaignGenerator.Properties.Settings.Default.PanelPurchase_DragDropInstructions;

            //

            // btnAddSquad

            //

            this.btnAddSquad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));

            this.btnAddSquad.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelPurchase_AddEmptySquad", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));

            this.btnAddSquad.Image = global::CampaignGenerator.Properties.Resources.icon_add_empty;

            this.btnAddSquad.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.btnAddSquad.Location = new System.Drawing.Point(14, 297);

            this.btnAddSquad.Name = "btnAddSquad";

            this.btnAddSquad.Size = new System.Drawing.Size(140, 23);

            this.btnAddSquad.TabIndex = 5;

            this.btnAddSquad.Text = global::CampaignGenerator.Properties.Settings.Default.PanelPurchase_AddEmptySquad;

            this.btnAddSquad.UseVisualStyleBackColor = true;

            this.btnAddSquad.Click += new System.EventHandler(this.btnAddSquad_Click);

            //

            // btnDone

            //

            this.btnDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));

            this.btnDone.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelPurchase_Done", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));

            this.btnDone.Image = global::CampaignGenerator.Properties.Resources.icon_done;

            this.btnDone.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.btnDone.Location = new System.Drawing.Point(530, 499);

            this.btnDone.Name = "btnDone";

            this.btnDone.Size = new System.Drawing.Size(104, 23);

            this.btnDone.TabIndex = 0;

            this.btnDone.Text = global::CampaignGenerator.Properties.Settings.Default.PanelPurchase_Done;

            this.btnDone.UseVisualStyleBackColor = true;

            //

            // lblPool

            //

            this.lblPool.AutoSize = true;

            this.lblPool.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelPurchase_ForcePool", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));

            this.lblPool.Location = new System.Drawing.Point(328, 10);

            this.lblPool.Name = "lblPool";

            this.lblPool.Size = new System.Drawing.Size(58, 13);

            this.lblPool.TabIndex = 19;

            this.lblPool.Text = global::CampaignGenerator.Properties.Settings.Default.PanelPurchase_ForcePool;

            //

            // btnDisband

            //

            this.btnDisband.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));

            this.btnDisband.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelPurchase_Disband", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));

            this.btnDisband.Image = global::CampaignGenerator.Properties.Resources.icon_disband;

            this.btnDisband.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.btnDisband.Location = new System.Drawing.Point(14, 326);

            this.btnDisband.Name = "btnDisband";

            this.btnDisband.Size = new System.Drawing.Size(140, 23);

            this.btnDisband.TabIndex = 7;

            this.btnDisband.Text = global::CampaignGenerator.Properties.Settings.Default.PanelPurchase_Disband;

            this.btnDisband.UseVisualStyleBackColor = true;

            this.btnDisband.Click += new System.EventHandler(this.btnDisband_Click);

            //

            // btnResetAll

            //

            this.btnResetAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));

            this.btnResetAll.Image = global::CampaignGenerator.Properties.Resources.icon_reset_inventory;

            this.btnResetAll.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.btnResetAll.Location = new System.Drawing.Point(160, 297);

            this.btnResetAll.Name = "btnResetAll";

            this.btnResetAll.Size = new System.Drawing.Size(154, 23);

            this.btnResetAll.TabIndex = 6;

            this.btnResetAll.Text = "Reset All Inventories";

            this.btnResetAll.UseVisualStyleBackColor = true;

            this.btnResetAll.Click += new System.EventHandler(this.btnResetAll_Click);

            //

            // PanelPurchase

            //

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Controls.Add(this.btnResetAll);

            this.Controls.Add(this.txtPool);

            this.Controls.Add(this.picPool);

            this.Controls.Add(this.lblDragDrop);

            this.Controls.Add(this.btnInventory);

            this.Controls.Add(this.btnAddSquad);

            this.Controls.Add(this.btnDone);

            this.Controls.Add(this.txtUnit);

            this.Controls.Add(this.picUnit);

            this.Controls.Add(this.lblCurrency);

            this.Controls.Add(this.btnProcure);

            this.Controls.Add(this.btnDetails);

            this.Controls.Add(this.lblPool);

            this.Controls.Add(this.listViewPool);

            this.Controls.Add(this.btnDisband);

            this.Controls.Add(this.lblUnits);

            this.Controls.Add(this.treeUnits);

            this.DoubleBuffered = true;

            this.Name = "PanelPurchase";

            this.Size = new System.Drawing.Size(644, 534);

            ((System.ComponentModel.ISupportInitialize)(this.picPool)).EndInit();

            ((System.ComponentModel.ISupportInitialize)(this.picUnit)).EndInit();

            this.ResumeLayout(false);

            this.PerformLayout();



        }

        #endregion

    }

}
