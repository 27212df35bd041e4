namespace CampaignGenerator
{
    public partial class frmDetails
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.txtType = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lstInventory = new System.Windows.Forms.ListBox();
            this.txtFuel = new System.Windows.Forms.TextBox();
            this.cboTexture = new System.Windows.Forms.ComboBox();
            this.btnRefuel = new System.Windows.Forms.Button();
            this.chkShield = new System.Windows.Forms.CheckBox();
            this.btnRefuelMore = new System.Windows.Forms.Button();
            this.lblMoreFuel = new System.Windows.Forms.Label();
            this.btnDone = new System.Windows.Forms.Button();
            this.btnInventory = new System.Windows.Forms.Button();
            this.lblTexture = new System.Windows.Forms.Label();
            this.lblFuel = new System.Windows.Forms.Label();
            this.lblInventory = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtType
            // 
            this.txtType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtType.Enabled = false;
            this.txtType.Location = new System.Drawing.Point(88, 12);
            this.txtType.Name = "txtType";
            this.txtType.Size = new System.Drawing.Size(261, 20);
            this.txtType.TabIndex = 1;
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Enabled = false;
            this.txtName.Location = new System.Drawing.Point(88, 38);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(261, 20);
            this.txtName.TabIndex = 3;
            // 
            // lstInventory
            // 
            this.lstInventory.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstInventory.FormattingEnabled = true;
            this.lstInventory.Location = new System.Drawing.Point(88, 174);
            this.lstInventory.Name = "lstInventory";
            this.lstInventory.Size = new System.Drawing.Size(261, 147);
            this.lstInventory.TabIndex = 10;
            // 
            // txtFuel
            // 
            this.txtFuel.Enabled = false;
            this.txtFuel.Location = new System.Drawing.Point(88, 64);
            this.txtFuel.Name = "txtFuel";
            this.txtFuel.Size = new System.Drawing.Size(88, 20);
            this.txtFuel.TabIndex = 5;
            // 
            // cboTexture
            // 
            this.cboTexture.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTexture.FormattingEnabled = true;
            this.cboTexture.Location = new System.Drawing.Point(88, 119);
            this.cboTexture.Name = "cboTexture";
            this.cboTexture.Size = new System.Drawing.Size(261, 21);
            this.cboTexture.TabIndex = 8;
            // 
            // btnRefuel
            // 
            this.btnRefuel.Location = new System.Drawing.Point(182, 62);
            this.btnRefuel.Name = "btnRefuel";
            this.btnRefuel.Size = new System.Drawing.Size(167, 22);
            this.btnRefuel.TabIndex = 6;
            this.btnRefuel.Text = "Refuel to 100";
            this.btnRefuel.UseVisualStyleBackColor = true;
            this.btnRefuel.Click += new System.EventHandler(this.btnRefuel_Click);
            // 
            // chkShield
            // 
            this.chkShield.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkShield.Location = new System.Drawing.Point(12, 146);
            this.chkShield.Name = "chkShield";
            this.chkShield.Size = new System.Drawing.Size(91, 24);
            this.chkShield.TabIndex = 13;
            this.chkShield.Text = "Shield";
            this.chkShield.UseVisualStyleBackColor = true;
            // 
            // btnRefuelMore
            // 
            this.btnRefuelMore.Location = new System.Drawing.Point(182, 90);
            this.btnRefuelMore.Name = "btnRefuelMore";
            this.btnRefuelMore.Size = new System.Drawing.Size(167, 22);
            this.btnRefuelMore.TabIndex = 14;
            this.btnRefuelMore.Text = "Add 100 Fuel";
            this.btnRefuelMore.UseVisualStyleBackColor = true;
            this.btnRefuelMore.Click += new System.EventHandler(this.btnRefuelMore_Click);
            // 
            // lblMoreFuel
            // 
            this.lblMoreFuel.AutoSize = true;
            this.lblMoreFuel.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmDetails_MoreFuel", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblMoreFuel.Location = new System.Drawing.Point(12, 95);
            this.lblMoreFuel.Name = "lblMoreFuel";
            this.lblMoreFuel.Size = new System.Drawing.Size(156, 13);
            this.lblMoreFuel.TabIndex = 15;
            this.lblMoreFuel.Text = global::CampaignGenerator.Properties.Settings.Default.frmDetails_MoreFuel;
            // 
            // btnDone
            // 
            this.btnDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDone.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmDetails_Done", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnDone.Image = global::CampaignGenerator.Properties.Resources.icon_done;
            this.btnDone.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnDone.Location = new System.Drawing.Point(245, 356);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(104, 23);
            this.btnDone.TabIndex = 12;
            this.btnDone.Text = global::CampaignGenerator.Properties.Settings.Default.frmDetails_Done;
            this.btnDone.UseVisualStyleBackColor = true;
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // btnInventory
            // 
            this.btnInventory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnInventory.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmDetails_ResettoDefaultLoadout", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnInventory.Image = global::CampaignGenerator.Properties.Resources.icon_reset_inventory;
            this.btnInventory.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnInventory.Location = new System.Drawing.Point(88, 327);
            this.btnInventory.Name = "btnInventory";
            this.btnInventory.Size = new System.Drawing.Size(261, 23);
            this.btnInventory.TabIndex = 11;
            this.btnInventory.Text = global::CampaignGenerator.Properties.Settings.Default.frmDetails_ResettoDefaultLoadout;
            this.btnInventory.UseVisualStyleBackColor = true;
            this.btnInventory.Click += new System.EventHandler(this.btnInventory_Click);
            // 
            // lblTexture
            // 
            this.lblTexture.AutoSize = true;
            this.lblTexture.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmDetails_PaintScheme", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblTexture.Location = new System.Drawing.Point(12, 122);
            this.lblTexture.Name = "lblTexture";
            this.lblTexture.Size = new System.Drawing.Size(73, 13);
            this.lblTexture.TabIndex = 7;
            this.lblTexture.Text = global::CampaignGenerator.Properties.Settings.Default.frmDetails_PaintScheme;
            // 
            // lblFuel
            // 
            this.lblFuel.AutoSize = true;
            this.lblFuel.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmDetails_Fuel", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblFuel.Location = new System.Drawing.Point(12, 67);
            this.lblFuel.Name = "lblFuel";
            this.lblFuel.Size = new System.Drawing.Size(27, 13);
            this.lblFuel.TabIndex = 4;
            this.lblFuel.Text = global::CampaignGenerator.Properties.Settings.Default.frmDetails_Fuel;
            // 
            // lblInventory
            // 
            this.lblInventory.AutoSize = true;
            this.lblInventory.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmDetails_Inventory", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblInventory.Location = new System.Drawing.Point(12, 174);
            this.lblInventory.Name = "lblInventory";
            this.lblInventory.Size = new System.Drawing.Size(51, 13);
            this.lblInventory.TabIndex = 9;
            this.lblInventory.Text = global::CampaignGenerator.Properties.Settings.Default.frmDetails_Inventory;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmDetails_Name", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblName.Location = new System.Drawing.Point(12, 41);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(35, 13);
            this.lblName.TabIndex = 2;
            this.lblName.Text = global::CampaignGenerator.Properties.Settings.Default.frmDetails_Name;
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmDetails_Type", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblType.Location = new System.Drawing.Point(12, 15);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(31, 13);
            this.lblType.TabIndex = 0;
            this.lblType.Text = global::CampaignGenerator.Properties.Settings.Default.frmDetails_Type;
            // 
            // frmDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(361, 389);
            this.Controls.Add(this.lblMoreFuel);
            this.Controls.Add(this.btnRefuelMore);
            this.Controls.Add(this.chkShield);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.btnInventory);
            this.Controls.Add(this.lblTexture);
            this.Controls.Add(this.cboTexture);
            this.Controls.Add(this.btnRefuel);
            this.Controls.Add(this.lblFuel);
            this.Controls.Add(this.txtFuel);
            this.Controls.Add(this.lstInventory);
            this.Controls.Add(this.lblInventory);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.txtType);
            this.MinimumSize = new System.Drawing.Size(377, 425);
            this.Name = "frmDetails";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Unit Details";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox txtType;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblInventory;
        private System.Windows.Forms.ListBox lstInventory;
        private System.Windows.Forms.TextBox txtFuel;
        private System.Windows.Forms.Label lblFuel;
        private System.Windows.Forms.Button btnRefuel;
        private System.Windows.Forms.ComboBox cboTexture;
        private System.Windows.Forms.Label lblTexture;
        private System.Windows.Forms.Button btnInventory;
        private System.Windows.Forms.Button btnDone;
        private System.Windows.Forms.CheckBox chkShield;
        private System.Windows.Forms.Button btnRefuelMore;
        private System.Windows.Forms.Label lblMoreFuel;
    }
}
