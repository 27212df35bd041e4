/*
 * Shows one unit's details in a dialog and lets the player spend currency on fuel, pick a paint
 * texture, set the shield flag and clear the inventory. The constructor derives the fuel price
 * divisor from settings and nation. displayInfo then fills the controls and prices both refuel
 * buttons from the entity's fuel at that moment. Click handlers change the entity and the local
 * currency directly, and results come back through getEntity, which copies the texture and shield
 * choices onto the entity, and through getCurrency.
 */
using System;
using System.Windows.Forms;

namespace CampaignGenerator
{
    public partial class frmDetails : BaseForm
    {
        private Entity _entity;
        private EntityType _entityType;

        /// <summary>
        /// Currency left to spend; starts at the value passed in and drops with each refuel
        /// purchase.
        /// </summary>
        private int _currency;

        /// <summary>
        /// Default tank size, replaced in displayInfo by the entity type's fuelTank when that is
        /// positive.
        /// </summary>
        private int _fuelCapacity = 100;
        private int _fuelDivisor = 10;
        private int _totalAfterRefuel = 100;
        private int _refuelAmount;
        private int _refuelCost;
        private int _moreRefuelIncrement = 100;
        private int _moreRefuelCost;

        public frmDetails(Entity entity, EntityType entitytype, int currency, MapManager mapManager, Nation nation,
            Settings settings)
        {
            InitializeComponent();

            _fuelDivisor = settings.FuelCostDivisorBase;

            _entity = entity;
            _entityType = entitytype;
            _currency = currency;

            // The multiplier divides the divisor, so a higher multiplier makes fuel dearer; e.g.
            // base 10 with multiplier 3 gives 3 by integer division, and multiplier 20 would give
            // 0, which Math.Max raises to 1.
            if (nation.RefuelCostMultiplier > 0)
            {
                _fuelDivisor /= nation.RefuelCostMultiplier;

                _fuelDivisor = Math.Max(_fuelDivisor, 1);
            }

            displayInfo(mapManager);
        }

        public void displayInfo(MapManager mapManager)
        {
            if (_entityType != null)
            {
                txtType.Text = _entityType.name;

                if (_entityType.fuelTank > 0)
                    _fuelCapacity = _entityType.fuelTank;
            }
            else
            {
                txtType.Text = _entity.Type;
            }

            if (_entity.Human)
                txtName.Text = _entity.NameId;
            else
                txtName.Text = _entity.Enumerator.ToString();

            if (_entity.Human)
            {
                txtFuel.Text = "Not Applicable";
                btnRefuel.Enabled = false;
                btnRefuelMore.Text = "Not Applicable";
                btnRefuelMore.Enabled = false;
            }
            else
            {
                txtFuel.Text = _entity.FuelBag.ToString();

                // A top-up is offered only when fuel is not below 0 and is under capacity.
                // Example: capacity 100, fuel 40 and divisor 10 give amount 60 and cost 6; with
                // only 4 currency the cost is capped at 4 and the amount becomes 40, so the button
                // reads "Refuel to 80 (Cost: 4)". Integer division means 65 fuel also costs 6.
                if (_entity.FuelBag > -1 && _entity.FuelBag < _fuelCapacity)
                {
                    _refuelAmount = _fuelCapacity - Convert.ToInt32(_entity.FuelBag);

                    // With a divisor of 0 the cost is not computed and stays 0.
                    if (_fuelDivisor > 0)
                        _refuelCost = _refuelAmount/_fuelDivisor;

                    if (_refuelCost > _currency)
                    {
                        _refuelCost = _currency;
                        _refuelAmount = _refuelCost*_fuelDivisor;
                    }

                    _totalAfterRefuel = Convert.ToInt32(_entity.FuelBag) + _refuelAmount;

                    btnRefuel.Text = "Refuel to " + _totalAfterRefuel + " (Cost: " + _refuelCost + ")";
                }
                else
                {
                    btnRefuel.Text = "Refuel when < " + _fuelCapacity;
                    btnRefuel.Enabled = false;
                }

                if (_fuelDivisor > 0)
                    _moreRefuelCost = _moreRefuelIncrement/_fuelDivisor;

                btnRefuelMore.Text = "Add " + _moreRefuelIncrement + " Fuel" + " (Cost: " + _moreRefuelCost + ")";

                UpdateRefuelMoreButton();
            }

            if (_entity.Human)
            {
                cboTexture.Enabled = false;
            }
            else
            {
                if (_entityType != null)
                {
                    TextureType tex = _entityType.getTexNumbers(mapManager);

                    if (tex != null)
                    {
                        string[] texnum = tex.getTexNumbers();

                        if (texnum != null)
                        {
                            // Lists the type's texture numbers and preselects the one equal to the
                            // entity's current TexModNum; with no match nothing is selected.
                            for (int ctr = 0; ctr < texnum.Length; ctr++)
                            {
                                cboTexture.Items.Add(texnum[ctr]);

                                if (_entity.TexModNum != null)
                                    if (_entity.TexModNum.Equals(texnum[ctr]))
                                        cboTexture.SelectedIndex = ctr;
                            }
                        }
                        else
                        {
                            cboTexture.Enabled = false;
                        }
                    }
                    else
                    {
                        cboTexture.Enabled = false;
                    }
                }

                // Shield -1 means off and -2 means on, matching what getEntity writes back; any
                // other value on a type with shield 1 is set at random here with even odds, and
                // otherwise the box is disabled.
                if (_entity.Shield == -1)
                {
                    chkShield.Checked = false;
                }
                else if (_entity.Shield == -2)
                {
                    chkShield.Checked = true;
                }
                else if (_entityType != null && _entityType.shield == 1)
                {
                    int rnd = Campaign.random.Next(2);

                    if (rnd > 0)
                    {
                        chkShield.Checked = true;
                    }
                    else
                    {
                        chkShield.Checked = false;
                    }
                }
                else
                {
                    chkShield.Enabled = false;
                }
            }

            if (_entity.Inventory != null)
            {
                // Only inventory lines containing a double quote are listed, with their tabs
                // removed.
                string[] items = _entity.Inventory.Split('\n');

                for (int ctr = 0; ctr < items.Length; ctr++)
                    if (items[ctr].Contains("\""))
                        lstInventory.Items.Add(items[ctr].Replace("\t", string.Empty));
            }
            else
            {
                btnInventory.Enabled = false;
            }
        }

        private void UpdateRefuelMoreButton()
        {
            // Called again after each purchase; a cost of 0 keeps the button enabled.
            if (_moreRefuelCost <= _currency)
                btnRefuelMore.Enabled = true;
            else
                btnRefuelMore.Enabled = false;
        }

        public Entity getEntity()
        {
            // Human entities come back unchanged; for others the texture is copied only when the
            // type lists textures, and the shield flag only when the type's shield is 1.
            if (!_entity.Human)
            {
                if (_entityType!=null)
                {
                    if (_entityType.textures.Count > 0)
                        _entity.TexModNum = cboTexture.Text;

                    if (_entityType.shield == 1)
                    {
                        if (!chkShield.Checked)
                        {
                            _entity.Shield = -1;
                        }
                        else
                        {
                            _entity.Shield = -2;
                        }
                    }
                }

            }

            return _entity;
        }

        public int getCurrency()
        {
            return _currency;
        }

        private void btnRefuel_Click(object sender, EventArgs e)
        {
            // The price and resulting total were fixed when the dialog opened, so fuel is set to
            // that total rather than increased.
            _currency -= _refuelCost;

            _entity.FuelBag = _totalAfterRefuel;

            txtFuel.Text = _entity.FuelBag.ToString();

            btnRefuel.Enabled = false;

            // Less currency may be left than the "add more" cost.
            UpdateRefuelMoreButton();
        }

        private void btnRefuelMore_Click(object sender, EventArgs e)
        {
            _currency -= _moreRefuelCost;

            // Unlike the first refuel, this can repeat while currency lasts;
            // UpdateRefuelMoreButton re-checks affordability after each purchase.
            _entity.FuelBag += _moreRefuelIncrement;

            txtFuel.Text = _entity.FuelBag.ToString();

            // The top-up was priced from the fuel at opening, so it is no longer offered.
            btnRefuel.Enabled = false;

            UpdateRefuelMoreButton();
        }

        private void btnInventory_Click(object sender, EventArgs e)
        {
            if (_entityType != null)
            {
                // Resupply is refused when the unit's type belongs to a different nation than its
                // owning player's; with no type known the reset goes ahead.
                if (_entityType.nation != _entity.player.Nation.Id)
                {
                    MessageBox.Show("You cannot resupply foreign equipment.");
                    return;
                }
            }

            // The inventory is cleared on the entity at once, not when the dialog closes.
            _entity.Inventory = null;

            lstInventory.Items.Clear();
        }

        private void btnDone_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
