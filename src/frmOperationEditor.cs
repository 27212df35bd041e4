/*
 * Edits operation templates, which are grids of map tiles, in a Windows form. The constructor
 * fills the map, region, nation and operation pickers and loads the marker images. Picking an
 * operation reads its XML into _template and fills the form from it. displayMaps then redraws the
 * whole grid into one bitmap. A click on the picture selects a tile or creates one, and it becomes
 * _selectedThumbnail. The tile controls write into that tile and redraw. When values are set from
 * code, event handlers are detached first so they neither write back nor redraw, and Save writes
 * the form back to _template and its XML file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace CampaignGenerator
{
    public class frmOperationEditor : BaseForm
    {
        /// <summary>
        /// Width and height given to tiles created by clicking; the literal 220 used as the cell
        /// pitch throughout equals MAPSIZE plus SPACING.
        /// </summary>
        private const int MAPSIZE = 200;
        /// <summary>
        /// Margin added to the bitmap size and to the top-left corner of a clicked-in tile.
        /// </summary>
        private const int SPACING = 20;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblSelectOperation;
        private System.Windows.Forms.ComboBox cboSelectOperation;
        private System.Windows.Forms.Button btnDone;
        private ScrollPictureBox picOperation;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lblSelectMap;
        private System.Windows.Forms.ComboBox cboSelectMap;
        private System.Windows.Forms.RadioButton rbn3;
        private System.Windows.Forms.RadioButton rbn2;
        private System.Windows.Forms.RadioButton rbn1;
        private System.Windows.Forms.RadioButton rbn0;
        private System.Windows.Forms.NumericUpDown numOwner;
        private System.Windows.Forms.CheckBox chkSupply;
        private System.Windows.Forms.Label lblVictoryPoints;
        private System.Windows.Forms.Label lblOwner;
        private System.Windows.Forms.NumericUpDown numVictoryPoints;
        private System.Windows.Forms.RadioButton rbnMinus1;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.ListBox lstRegion;
        private System.Windows.Forms.DateTimePicker dtpStartDate;
        private System.Windows.Forms.DateTimePicker dtpEndDate;
        private System.Windows.Forms.Label lblRegion;
        private System.Windows.Forms.CheckBox chkStartDate;
        private System.Windows.Forms.CheckBox chkEndDate;
        private System.Windows.Forms.Label lblPlayerNation;
        private System.Windows.Forms.ListBox lstPlayerNation;
        private System.Windows.Forms.Label lblComputerNation;
        private System.Windows.Forms.ListBox lstComputerNation;
        private System.Windows.Forms.NumericUpDown numPlayerUnits;
        private System.Windows.Forms.NumericUpDown numComputerUnits;
        private System.Windows.Forms.Label lblPlayerUnits;
        private System.Windows.Forms.Label lblComputerUnits;
        private System.Windows.Forms.Button btnNewOperation;
        private System.Windows.Forms.Label lblOr;
        private System.Windows.Forms.CheckBox chkSea;
        private System.Windows.Forms.Label lblMapLabel;
        private System.Windows.Forms.TextBox txtMapLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Most captions are bound to Properties.Settings entries with OnPropertyChanged, so they
        /// follow those settings. numOwner runs 1 to 2 and maps to a tile owner of 0 to 1. The date
        /// pickers start disabled and are enabled by their checkboxes. picOperation starts disabled
        /// until displayMaps draws without error.
        /// </summary>
        private void InitializeComponent()
        {
            this.cboSelectOperation = new System.Windows.Forms.ComboBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblMapLabel = new System.Windows.Forms.Label();
            this.txtMapLabel = new System.Windows.Forms.TextBox();
            this.chkSea = new System.Windows.Forms.CheckBox();
            this.numVictoryPoints = new System.Windows.Forms.NumericUpDown();
            this.lblVictoryPoints = new System.Windows.Forms.Label();
            this.lblOwner = new System.Windows.Forms.Label();
            this.numOwner = new System.Windows.Forms.NumericUpDown();
            this.chkSupply = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbnMinus1 = new System.Windows.Forms.RadioButton();
            this.rbn3 = new System.Windows.Forms.RadioButton();
            this.rbn2 = new System.Windows.Forms.RadioButton();
            this.rbn1 = new System.Windows.Forms.RadioButton();
            this.rbn0 = new System.Windows.Forms.RadioButton();
            this.lblSelectMap = new System.Windows.Forms.Label();
            this.cboSelectMap = new System.Windows.Forms.ComboBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.lstRegion = new System.Windows.Forms.ListBox();
            this.dtpStartDate = new System.Windows.Forms.DateTimePicker();
            this.dtpEndDate = new System.Windows.Forms.DateTimePicker();
            this.lblRegion = new System.Windows.Forms.Label();
            this.lblSelectOperation = new System.Windows.Forms.Label();
            this.btnDone = new System.Windows.Forms.Button();
            this.chkStartDate = new System.Windows.Forms.CheckBox();
            this.chkEndDate = new System.Windows.Forms.CheckBox();
            this.lblPlayerNation = new System.Windows.Forms.Label();
            this.lstPlayerNation = new System.Windows.Forms.ListBox();
            this.lblComputerNation = new System.Windows.Forms.Label();
            this.lstComputerNation = new System.Windows.Forms.ListBox();
            this.numPlayerUnits = new System.Windows.Forms.NumericUpDown();
            this.numComputerUnits = new System.Windows.Forms.NumericUpDown();
            this.lblPlayerUnits = new System.Windows.Forms.Label();
            this.lblComputerUnits = new System.Windows.Forms.Label();
            this.btnNewOperation = new System.Windows.Forms.Button();
            this.lblOr = new System.Windows.Forms.Label();
            this.picOperation = new CampaignGenerator.ScrollPictureBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numVictoryPoints)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numOwner)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPlayerUnits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numComputerUnits)).BeginInit();
            this.SuspendLayout();
            // 
            // cboSelectOperation
            // 
            this.cboSelectOperation.DropDownWidth = 500;
            this.cboSelectOperation.FormattingEnabled = true;
            this.cboSelectOperation.Location = new System.Drawing.Point(112, 11);
            this.cboSelectOperation.Name = "cboSelectOperation";
            this.cboSelectOperation.Size = new System.Drawing.Size(165, 21);
            this.cboSelectOperation.TabIndex = 0;
            this.cboSelectOperation.SelectedIndexChanged += new System.EventHandler(this.cboSelectOperation_SelectedIndexChanged);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSave.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_Save", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnSave.Location = new System.Drawing.Point(283, 508);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(104, 23);
            this.btnSave.TabIndex = 14;
            this.btnSave.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_Save;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblMapLabel);
            this.groupBox1.Controls.Add(this.txtMapLabel);
            this.groupBox1.Controls.Add(this.chkSea);
            this.groupBox1.Controls.Add(this.numVictoryPoints);
            this.groupBox1.Controls.Add(this.lblVictoryPoints);
            this.groupBox1.Controls.Add(this.lblOwner);
            this.groupBox1.Controls.Add(this.numOwner);
            this.groupBox1.Controls.Add(this.chkSupply);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.lblSelectMap);
            this.groupBox1.Controls.Add(this.cboSelectMap);
            this.groupBox1.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_ChangeSelection", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.groupBox1.Location = new System.Drawing.Point(12, 314);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(265, 221);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_ChangeSelection;
            // 
            // lblMapLabel
            // 
            this.lblMapLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_MapLabel", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblMapLabel.Location = new System.Drawing.Point(6, 114);
            this.lblMapLabel.Name = "lblMapLabel";
            this.lblMapLabel.Size = new System.Drawing.Size(88, 23);
            this.lblMapLabel.TabIndex = 49;
            this.lblMapLabel.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_MapLabel;
            this.lblMapLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // txtMapLabel
            // 
            this.txtMapLabel.Location = new System.Drawing.Point(9, 140);
            this.txtMapLabel.Name = "txtMapLabel";
            this.txtMapLabel.Size = new System.Drawing.Size(85, 20);
            this.txtMapLabel.TabIndex = 6;
            this.txtMapLabel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtMapLabel_KeyDown);
            // 
            // chkSea
            // 
            this.chkSea.AutoSize = true;
            this.chkSea.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_Sea", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkSea.Location = new System.Drawing.Point(157, 167);
            this.chkSea.Name = "chkSea";
            this.chkSea.Size = new System.Drawing.Size(45, 17);
            this.chkSea.TabIndex = 4;
            this.chkSea.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_Sea;
            this.chkSea.UseVisualStyleBackColor = true;
            this.chkSea.CheckedChanged += new System.EventHandler(this.chkSea_CheckedChanged);
            // 
            // numVictoryPoints
            // 
            this.numVictoryPoints.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numVictoryPoints.Location = new System.Drawing.Point(100, 192);
            this.numVictoryPoints.Name = "numVictoryPoints";
            this.numVictoryPoints.Size = new System.Drawing.Size(41, 20);
            this.numVictoryPoints.TabIndex = 3;
            this.numVictoryPoints.ValueChanged += new System.EventHandler(this.numVictoryPoints_ValueChanged);
            // 
            // lblVictoryPoints
            // 
            this.lblVictoryPoints.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_VictoryPoints", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblVictoryPoints.Location = new System.Drawing.Point(6, 194);
            this.lblVictoryPoints.Name = "lblVictoryPoints";
            this.lblVictoryPoints.Size = new System.Drawing.Size(88, 23);
            this.lblVictoryPoints.TabIndex = 47;
            this.lblVictoryPoints.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_VictoryPoints;
            // 
            // lblOwner
            // 
            this.lblOwner.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_Owner", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblOwner.Location = new System.Drawing.Point(6, 168);
            this.lblOwner.Name = "lblOwner";
            this.lblOwner.Size = new System.Drawing.Size(88, 23);
            this.lblOwner.TabIndex = 46;
            this.lblOwner.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_Owner;
            // 
            // numOwner
            // 
            this.numOwner.Location = new System.Drawing.Point(100, 166);
            this.numOwner.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numOwner.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numOwner.Name = "numOwner";
            this.numOwner.Size = new System.Drawing.Size(41, 20);
            this.numOwner.TabIndex = 2;
            this.numOwner.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numOwner.ValueChanged += new System.EventHandler(this.numOwner_ValueChanged);
            // 
            // chkSupply
            // 
            this.chkSupply.AutoSize = true;
            this.chkSupply.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_SupplySource", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkSupply.Location = new System.Drawing.Point(157, 193);
            this.chkSupply.Name = "chkSupply";
            this.chkSupply.Size = new System.Drawing.Size(95, 17);
            this.chkSupply.TabIndex = 5;
            this.chkSupply.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_SupplySource;
            this.chkSupply.UseVisualStyleBackColor = true;
            this.chkSupply.CheckedChanged += new System.EventHandler(this.chkSupply_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbnMinus1);
            this.groupBox2.Controls.Add(this.rbn3);
            this.groupBox2.Controls.Add(this.rbn2);
            this.groupBox2.Controls.Add(this.rbn1);
            this.groupBox2.Controls.Add(this.rbn0);
            this.groupBox2.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_MapRotation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.groupBox2.Location = new System.Drawing.Point(100, 46);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(159, 114);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_MapRotation;
            // 
            // rbnMinus1
            // 
            this.rbnMinus1.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbnMinus1.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_Any", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.rbnMinus1.Location = new System.Drawing.Point(57, 49);
            this.rbnMinus1.Name = "rbnMinus1";
            this.rbnMinus1.Size = new System.Drawing.Size(45, 23);
            this.rbnMinus1.TabIndex = 4;
            this.rbnMinus1.TabStop = true;
            this.rbnMinus1.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_Any;
            this.rbnMinus1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbnMinus1.UseVisualStyleBackColor = true;
            this.rbnMinus1.CheckedChanged += new System.EventHandler(this.rbnMinus1_CheckedChanged);
            // 
            // rbn3
            // 
            this.rbn3.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbn3.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_Down", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.rbn3.Location = new System.Drawing.Point(57, 79);
            this.rbn3.Name = "rbn3";
            this.rbn3.Size = new System.Drawing.Size(45, 23);
            this.rbn3.TabIndex = 3;
            this.rbn3.TabStop = true;
            this.rbn3.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_Down;
            this.rbn3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbn3.UseVisualStyleBackColor = true;
            this.rbn3.CheckedChanged += new System.EventHandler(this.rbn3_CheckedChanged);
            // 
            // rbn2
            // 
            this.rbn2.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbn2.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_Right", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.rbn2.Location = new System.Drawing.Point(107, 49);
            this.rbn2.Name = "rbn2";
            this.rbn2.Size = new System.Drawing.Size(45, 23);
            this.rbn2.TabIndex = 2;
            this.rbn2.TabStop = true;
            this.rbn2.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_Right;
            this.rbn2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbn2.UseVisualStyleBackColor = true;
            this.rbn2.CheckedChanged += new System.EventHandler(this.rbn2_CheckedChanged);
            // 
            // rbn1
            // 
            this.rbn1.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbn1.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_Up", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.rbn1.Location = new System.Drawing.Point(57, 19);
            this.rbn1.Name = "rbn1";
            this.rbn1.Size = new System.Drawing.Size(45, 23);
            this.rbn1.TabIndex = 1;
            this.rbn1.TabStop = true;
            this.rbn1.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_Up;
            this.rbn1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbn1.UseVisualStyleBackColor = true;
            this.rbn1.CheckedChanged += new System.EventHandler(this.rbn1_CheckedChanged);
            // 
            // rbn0
            // 
            this.rbn0.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbn0.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_Left", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.rbn0.Location = new System.Drawing.Point(7, 49);
            this.rbn0.Name = "rbn0";
            this.rbn0.Size = new System.Drawing.Size(45, 23);
            this.rbn0.TabIndex = 0;
            this.rbn0.TabStop = true;
            this.rbn0.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_Left;
            this.rbn0.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbn0.UseVisualStyleBackColor = true;
            this.rbn0.CheckedChanged += new System.EventHandler(this.rbn0_CheckedChanged);
            // 
            // lblSelectMap
            // 
            this.lblSelectMap.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_SelectAMap", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblSelectMap.Location = new System.Drawing.Point(6, 22);
            this.lblSelectMap.Name = "lblSelectMap";
            this.lblSelectMap.Size = new System.Drawing.Size(88, 23);
            this.lblSelectMap.TabIndex = 41;
            this.lblSelectMap.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_SelectAMap;
            // 
            // cboSelectMap
            // 
            this.cboSelectMap.DropDownWidth = 300;
            this.cboSelectMap.FormattingEnabled = true;
            this.cboSelectMap.Location = new System.Drawing.Point(100, 19);
            this.cboSelectMap.Name = "cboSelectMap";
            this.cboSelectMap.Size = new System.Drawing.Size(159, 21);
            this.cboSelectMap.TabIndex = 0;
            this.cboSelectMap.SelectedIndexChanged += new System.EventHandler(this.cboSelectMap_SelectedIndexChanged);
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(112, 68);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(165, 20);
            this.txtName.TabIndex = 2;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_NameOfOperation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblName.Location = new System.Drawing.Point(12, 71);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(96, 13);
            this.lblName.TabIndex = 38;
            this.lblName.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_NameOfOperation;
            // 
            // lstRegion
            // 
            this.lstRegion.FormattingEnabled = true;
            this.lstRegion.Location = new System.Drawing.Point(112, 94);
            this.lstRegion.Name = "lstRegion";
            this.lstRegion.Size = new System.Drawing.Size(165, 30);
            this.lstRegion.TabIndex = 3;
            // 
            // dtpStartDate
            // 
            this.dtpStartDate.Enabled = false;
            this.dtpStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpStartDate.Location = new System.Drawing.Point(112, 136);
            this.dtpStartDate.Name = "dtpStartDate";
            this.dtpStartDate.Size = new System.Drawing.Size(165, 20);
            this.dtpStartDate.TabIndex = 5;
            this.dtpStartDate.Value = new System.DateTime(1944, 6, 6, 0, 0, 0, 0);
            // 
            // dtpEndDate
            // 
            this.dtpEndDate.Enabled = false;
            this.dtpEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpEndDate.Location = new System.Drawing.Point(112, 162);
            this.dtpEndDate.Name = "dtpEndDate";
            this.dtpEndDate.Size = new System.Drawing.Size(165, 20);
            this.dtpEndDate.TabIndex = 7;
            this.dtpEndDate.Value = new System.DateTime(1944, 6, 7, 0, 0, 0, 0);
            // 
            // lblRegion
            // 
            this.lblRegion.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_Region", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblRegion.Location = new System.Drawing.Point(12, 94);
            this.lblRegion.Name = "lblRegion";
            this.lblRegion.Size = new System.Drawing.Size(100, 23);
            this.lblRegion.TabIndex = 42;
            this.lblRegion.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_Region;
            // 
            // lblSelectOperation
            // 
            this.lblSelectOperation.AutoSize = true;
            this.lblSelectOperation.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_SelectOperation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblSelectOperation.Location = new System.Drawing.Point(12, 14);
            this.lblSelectOperation.Name = "lblSelectOperation";
            this.lblSelectOperation.Size = new System.Drawing.Size(86, 13);
            this.lblSelectOperation.TabIndex = 36;
            this.lblSelectOperation.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_SelectOperation;
            // 
            // btnDone
            // 
            this.btnDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDone.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_Done", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnDone.Image = global::CampaignGenerator.Properties.Resources.icon_done;
            this.btnDone.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnDone.Location = new System.Drawing.Point(516, 508);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(104, 23);
            this.btnDone.TabIndex = 13;
            this.btnDone.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_Done;
            this.btnDone.UseVisualStyleBackColor = true;
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // chkStartDate
            // 
            this.chkStartDate.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_UseStartDate", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkStartDate.Location = new System.Drawing.Point(12, 136);
            this.chkStartDate.Name = "chkStartDate";
            this.chkStartDate.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkStartDate.Size = new System.Drawing.Size(96, 24);
            this.chkStartDate.TabIndex = 4;
            this.chkStartDate.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_UseStartDate;
            this.chkStartDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkStartDate.UseVisualStyleBackColor = true;
            this.chkStartDate.CheckedChanged += new System.EventHandler(this.chkStartDate_CheckedChanged);
            // 
            // chkEndDate
            // 
            this.chkEndDate.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_UseEndDate", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkEndDate.Location = new System.Drawing.Point(12, 158);
            this.chkEndDate.Name = "chkEndDate";
            this.chkEndDate.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkEndDate.Size = new System.Drawing.Size(96, 24);
            this.chkEndDate.TabIndex = 6;
            this.chkEndDate.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_UseEndDate;
            this.chkEndDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkEndDate.UseVisualStyleBackColor = true;
            this.chkEndDate.CheckedChanged += new System.EventHandler(this.chkEndDate_CheckedChanged);
            // 
            // lblPlayerNation
            // 
            this.lblPlayerNation.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_PlayerNation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblPlayerNation.Location = new System.Drawing.Point(12, 188);
            this.lblPlayerNation.Name = "lblPlayerNation";
            this.lblPlayerNation.Size = new System.Drawing.Size(100, 23);
            this.lblPlayerNation.TabIndex = 48;
            this.lblPlayerNation.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_PlayerNation;
            // 
            // lstPlayerNation
            // 
            this.lstPlayerNation.FormattingEnabled = true;
            this.lstPlayerNation.Location = new System.Drawing.Point(112, 188);
            this.lstPlayerNation.Name = "lstPlayerNation";
            this.lstPlayerNation.Size = new System.Drawing.Size(165, 30);
            this.lstPlayerNation.TabIndex = 8;
            this.lstPlayerNation.SelectedIndexChanged += new System.EventHandler(this.lstPlayerNation_SelectedIndexChanged);
            // 
            // lblComputerNation
            // 
            this.lblComputerNation.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_ComputerNation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblComputerNation.Location = new System.Drawing.Point(12, 250);
            this.lblComputerNation.Name = "lblComputerNation";
            this.lblComputerNation.Size = new System.Drawing.Size(100, 23);
            this.lblComputerNation.TabIndex = 50;
            this.lblComputerNation.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_ComputerNation;
            // 
            // lstComputerNation
            // 
            this.lstComputerNation.FormattingEnabled = true;
            this.lstComputerNation.Location = new System.Drawing.Point(112, 250);
            this.lstComputerNation.Name = "lstComputerNation";
            this.lstComputerNation.Size = new System.Drawing.Size(165, 30);
            this.lstComputerNation.TabIndex = 10;
            this.lstComputerNation.SelectedIndexChanged += new System.EventHandler(this.lstComputerNation_SelectedIndexChanged);
            // 
            // numPlayerUnits
            // 
            this.numPlayerUnits.Location = new System.Drawing.Point(112, 224);
            this.numPlayerUnits.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numPlayerUnits.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numPlayerUnits.Name = "numPlayerUnits";
            this.numPlayerUnits.Size = new System.Drawing.Size(41, 20);
            this.numPlayerUnits.TabIndex = 9;
            this.numPlayerUnits.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // numComputerUnits
            // 
            this.numComputerUnits.Location = new System.Drawing.Point(112, 286);
            this.numComputerUnits.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numComputerUnits.Name = "numComputerUnits";
            this.numComputerUnits.Size = new System.Drawing.Size(41, 20);
            this.numComputerUnits.TabIndex = 11;
            this.numComputerUnits.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblPlayerUnits
            // 
            this.lblPlayerUnits.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_PlayerUnits", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblPlayerUnits.Location = new System.Drawing.Point(12, 226);
            this.lblPlayerUnits.Name = "lblPlayerUnits";
            this.lblPlayerUnits.Size = new System.Drawing.Size(100, 23);
            this.lblPlayerUnits.TabIndex = 53;
            this.lblPlayerUnits.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_PlayerUnits;
            // 
            // lblComputerUnits
            // 
            this.lblComputerUnits.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_ComputerUnits", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblComputerUnits.Location = new System.Drawing.Point(12, 288);
            this.lblComputerUnits.Name = "lblComputerUnits";
            this.lblComputerUnits.Size = new System.Drawing.Size(100, 23);
            this.lblComputerUnits.TabIndex = 54;
            this.lblComputerUnits.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_ComputerUnits;
            // 
            // btnNewOperation
            // 
            this.btnNewOperation.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_StartNewOperation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnNewOperation.Location = new System.Drawing.Point(110, 38);
            this.btnNewOperation.Name = "btnNewOperation";
            this.btnNewOperation.Size = new System.Drawing.Size(167, 23);
            this.btnNewOperation.TabIndex = 1;
            this.btnNewOperation.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_StartNewOperation;
            this.btnNewOperation.UseVisualStyleBackColor = true;
            this.btnNewOperation.Click += new System.EventHandler(this.btnNewOperation_Click);
            // 
            // lblOr
            // 
            this.lblOr.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_Or", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblOr.Location = new System.Drawing.Point(12, 38);
            this.lblOr.Name = "lblOr";
            this.lblOr.Size = new System.Drawing.Size(92, 23);
            this.lblOr.TabIndex = 56;
            this.lblOr.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_Or;
            this.lblOr.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // picOperation
            // 
            this.picOperation.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.picOperation.AutoScroll = true;
            this.picOperation.Enabled = false;
            this.picOperation.Image = null;
            this.picOperation.Location = new System.Drawing.Point(283, 14);
            this.picOperation.Name = "picOperation";
            this.picOperation.Size = new System.Drawing.Size(337, 474);
            this.picOperation.TabIndex = 34;
            this.picOperation.TabStop = false;
            this.picOperation.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picOperation_MouseUp);
            // 
            // frmOperationEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 541);
            this.Controls.Add(this.lblOr);
            this.Controls.Add(this.btnNewOperation);
            this.Controls.Add(this.lblComputerUnits);
            this.Controls.Add(this.lblPlayerUnits);
            this.Controls.Add(this.numComputerUnits);
            this.Controls.Add(this.numPlayerUnits);
            this.Controls.Add(this.lblComputerNation);
            this.Controls.Add(this.lstComputerNation);
            this.Controls.Add(this.lblPlayerNation);
            this.Controls.Add(this.lstPlayerNation);
            this.Controls.Add(this.chkEndDate);
            this.Controls.Add(this.chkStartDate);
            this.Controls.Add(this.lblRegion);
            this.Controls.Add(this.dtpEndDate);
            this.Controls.Add(this.dtpStartDate);
            this.Controls.Add(this.lstRegion);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.lblSelectOperation);
            this.Controls.Add(this.cboSelectOperation);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.picOperation);
            this.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmOperationEditor_OperationEditor", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.DoubleBuffered = true;
            this.MinimumSize = new System.Drawing.Size(520, 577);
            this.Name = "frmOperationEditor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = global::CampaignGenerator.Properties.Settings.Default.frmOperationEditor_OperationEditor;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numVictoryPoints)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numOwner)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numPlayerUnits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numComputerUnits)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Order matters: the nation list boxes show "Any" at position 0 and then these nations, so
        /// list index i maps to _nations[i - 1].
        /// </summary>
        private List<Nation> _nations = new List<Nation>();
        public frmOperationEditor(MapManager mapmanager, List<Nation> nations)
        {
            InitializeComponent();

            _mapmanager = mapmanager;
            _nations = nations;
            _minimaps = new Dictionary<string, Bitmap>();
            _nomapstring = "No Map";
            _randommapstring = "Random Map";
            cboSelectMap.Items.Add(_nomapstring);
            cboSelectMap.Items.Add(_randommapstring);
            // Only these entries follow "No Map" and "Random Map", so any index of 2 or more names
            // a real map file.
            foreach (Map map in _mapmanager.Maps)
            {
                cboSelectMap.Items.Add(map.MapFilename);
            }

            // Empty region names are skipped, so a list position counts only the non-empty regions
            // before it; SelectedIndex is what gets read from and stored in _template.Region.
            lstRegion.Items.Add("Any");
            for (int i = 0; i < _mapmanager.Regions.Length; i++)
            {
                string region = _mapmanager.Regions[i];
                if (region != String.Empty)
                {
                    lstRegion.Items.Add(region);
                }
            }

            lstPlayerNation.Items.Add("Any");
            lstComputerNation.Items.Add("Any");
            foreach (Nation nation in _nations)
            {
                lstPlayerNation.Items.Add(nation.Name);
                lstComputerNation.Items.Add(nation.Name);
            }
            
            // Each operation is listed by its full path, and cboSelectOperation.Text later passes
            // that path straight to FileHandlerXML.
            DirectoryInfo dir = new DirectoryInfo(frmMain.startupPath + "\\operations\\");
            FileInfo[] optfiles = dir.GetFiles("*.xml");
            foreach (FileInfo file in optfiles)
            {
                cboSelectOperation.Items.Add(file.FullName);
            }

            _supplyimage = Image.FromFile(frmMain.startupPath + "/map/_supply.png");
            _playerflagimage = Image.FromFile(frmMain.startupPath + "/map/_p1.bmp");
            _computerflagimage = Image.FromFile(frmMain.startupPath + "/map/_p2.bmp");
            // These are relative paths; startupPath is put in front of them when they are used.
            _randommap = "/map/_randommap.dds";
            _nomap = "/map/_nomap.dds";
            _seamap = "/map/_seamap.dds";
            // Fallback image for a tile whose minimap fails to load; GetBitmap hands out clones of
            // it.
            _nominimap = ImageHandler.LoadBitmap(frmMain.startupPath + "\\map\\_nominimap.dds");
        }

        private MapManager _mapmanager;
        private OperationTemplate _template;
        private Image _playerflagimage;
        private Image _computerflagimage;
        private Image _supplyimage;
        private string _randommap;
        private string _nomap;
        private string _seamap;
        /// <summary>
        /// Tile being edited; every tile-control handler does nothing while this is null.
        /// </summary>
        private MapThumbnail _selectedThumbnail;
        /// <summary>
        /// Master copies of loaded minimaps, keyed by full path; GetBitmap hands out clones so
        /// callers may rotate and dispose them.
        /// </summary>
        private Dictionary<string, Bitmap> _minimaps;
        private string _randommapstring;
        private string _nomapstring;
        private Bitmap _nominimap;

        private void cboSelectOperation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Blanks the old drawing and drops the selection before the new file is read.
            if (picOperation.Image != null)
            {
                Graphics picgraphics = Graphics.FromImage(picOperation.Image);
                picgraphics.Clear(Color.Black);
                _selectedThumbnail = null;
            }

            // The form is disabled and DoEvents is pumped so the cleared state paints before the
            // read blocks the UI thread.
            Enabled = false;
            Application.DoEvents();
            FileHandlerXML reader = new FileHandlerXML(cboSelectOperation.Text);
            reader.ReadXML();
            _template = reader.ReadOperations(_mapmanager);

            txtName.Text = _template.Name;
            lstRegion.SelectedIndex = _template.Region;
            // Year 1 is the year of default(DateTime), which is read here as "no date set".
            if (_template.StartDate.Year != 1)
            {
                dtpStartDate.Enabled = true;
                dtpStartDate.Value = _template.StartDate;
                // The picker's Enabled state is set directly above, so the handler is detached
                // only to keep it from running for this change made from code.
                chkStartDate.CheckedChanged -= chkStartDate_CheckedChanged;
                chkStartDate.Checked = true;
                chkStartDate.CheckedChanged += chkStartDate_CheckedChanged;
            }
            else
            {
                dtpStartDate.Enabled = false;
                chkStartDate.CheckedChanged -= chkStartDate_CheckedChanged;
                chkStartDate.Checked = false;
                chkStartDate.CheckedChanged += chkStartDate_CheckedChanged;
            }
            if (_template.EndDate.Year != 1)
            {
                dtpEndDate.Enabled = true;
                dtpEndDate.Value = _template.EndDate;
                chkEndDate.CheckedChanged -= chkEndDate_CheckedChanged;
                chkEndDate.Checked = true;
                chkEndDate.CheckedChanged += chkEndDate_CheckedChanged;
            }
            else
            {
                dtpEndDate.Enabled = false;
                chkEndDate.CheckedChanged -= chkEndDate_CheckedChanged;
                chkEndDate.Checked = false;
                chkEndDate.CheckedChanged += chkEndDate_CheckedChanged;
            }
            // Detached so that selecting from code does not dispose and reload a flag and redraw
            // for every change; the flags are loaded once below.
            lstPlayerNation.SelectedIndexChanged -= lstPlayerNation_SelectedIndexChanged;
            lstComputerNation.SelectedIndexChanged -= lstComputerNation_SelectedIndexChanged;
            if (_template.PlayerNations.Count > 0)
            {
                // If the id lookup returns null, the loop stops at the first item, which is "Any".
                Nation nation = Operation.getNationById(_nations, _template.PlayerNations[0]);
                foreach (string item in lstPlayerNation.Items)
                {
                    if (nation == null || item.Equals(nation.Name))
                    {
                        lstPlayerNation.SelectedItem = item;
                        break;
                    }
                }
                if (_template.PlayerNations.Count > 1)
                {
                    Nation nation2 = Operation.getNationById(_nations, _template.PlayerNations[1]);
                    foreach (string item in lstComputerNation.Items)
                    {
                        if (nation2 == null || item.Equals(nation2.Name))
                        {
                            lstComputerNation.SelectedItem = item;
                            break;
                        }
                    }
                }
                else
                {
                    // With only one stored nation the computer side has no selection.
                    lstComputerNation.SelectedIndex = -1;
                }
            }
            else
            {
                lstPlayerNation.SelectedIndex = -1;
                lstComputerNation.SelectedIndex = -1;
            }

            // Index 1 or more is a real nation (list index minus one); "Any" (0) and no selection
            // (-1) use the default marker.
            if (lstPlayerNation.SelectedIndex > 0)
            {
                _playerflagimage = Image.FromFile(frmMain.startupPath + _nations[lstPlayerNation.SelectedIndex - 1].Icon);
            }
            else
            {
                _playerflagimage = Image.FromFile(frmMain.startupPath + "/map/_p1.bmp");
            }

            if (lstComputerNation.SelectedIndex > 0)
            {
                _computerflagimage = Image.FromFile(frmMain.startupPath + _nations[lstComputerNation.SelectedIndex - 1].Icon);
            }
            else
            {
                _computerflagimage = Image.FromFile(frmMain.startupPath + "/map/_p2.bmp");
            }
            lstPlayerNation.SelectedIndexChanged += lstPlayerNation_SelectedIndexChanged;
            lstComputerNation.SelectedIndexChanged += lstComputerNation_SelectedIndexChanged;

            // Computer units are set only when two entries exist; otherwise the control keeps its
            // previous value.
            if (_template.Playerunits.Count > 0)
            {
                numPlayerUnits.Value = _template.Playerunits[0];
                if (_template.Playerunits.Count > 1)
                {
                    numComputerUnits.Value = _template.Playerunits[1];
                }
            }

            Application.DoEvents();
            displayMaps();

            Enabled = true;
        }

        /// <summary>
        /// Redraws the whole grid from _template into a new bitmap and does nothing while no
        /// template is loaded. Example: 3 columns and 2 rows give (3*220)+20 by (2*220)+20, which
        /// is 680 by 460 pixels.
        /// </summary>
        public void displayMaps()
        {
            if (_template != null)
            {
                int width = (_template.Cols * 220) + SPACING;
                int height = (_template.Rows * 220) + SPACING;
                Image shown = picOperation.Image;
                picOperation.Image = new Bitmap(width, height);
                // The old image is disposed only after the new one is in place, so the control
                // never holds a disposed bitmap.
                if (shown != null)
                {
                    shown.Dispose();
                }
                try
                {
                    Graphics picgraphics = Graphics.FromImage(picOperation.Image);
                    picgraphics.Clear(Color.Black);

                    // First pass: grid cells with no tile get the placeholder image, without
                    // flags.
                    for (int i = 0; i < _template.Cols; i++)
                    {
                        for (int j = 0; j < _template.Rows; j++)
                        {
                            Point empty = new Point(i, j);
                            if (_template.getMapAtPosition(empty) == null)
                            {
                                string emptypath = frmMain.startupPath + _nomap;
                                using (Bitmap emptyBitmap = GetBitmap(emptypath))
                                {
                                    if (emptyBitmap != null)
                                    {
                                        MapThumbnail dummy = new MapThumbnail(empty);
                                        PanelOperation.putMapAtPosition(emptyBitmap, dummy, picgraphics, null, null, _supplyimage);
                                    }
                                }
                            }
                        }
                    }

                    // Second pass: each tile gets its highlight if selected, then its minimap,
                    // rotation, markers and captions.
                    for (int i = 0; i < _template.MapCount(); i++)
                    {
                        Map map = _template.getMap(_mapmanager, i);
                        MapThumbnail thumb = _template.getMapThumbnail(i);

                        if (_selectedThumbnail != null)
                        {
                            // Tiles are matched by grid position, not by reference.
                            if (_selectedThumbnail.Position.Equals(thumb.Position))
                            {
                                Pen bluePen = new Pen(Color.Blue, 4f);
                                Pen lightBluePen = new Pen(Color.LightBlue, 2f);
                                Point topleft = new Point(thumb.Gridtopleft.X - 10, thumb.Gridtopleft.Y - 10);
                                Size size = new Size(220, 220);
                                picgraphics.DrawRectangle(bluePen, new Rectangle(topleft, size));
                                picgraphics.DrawRectangle(lightBluePen, new Rectangle(topleft, size));
                                bluePen.Dispose();
                                lightBluePen.Dispose();
                            }
                        }

                        int rotation = _template.getMapRotation(i);
                        string resourcepath = string.Empty;
                        // The sea flag takes priority over any map; a tile with no map resolves to
                        // the random-map image.
                        if (thumb.Sea)
                        {
                            resourcepath = frmMain.startupPath + _seamap;
                        }
                        else
                        {
                            if (map == null)
                            {
                                resourcepath = frmMain.startupPath + _randommap;
                            }
                            else
                            {
                                // The last three characters of the map filename are replaced with
                                // "minimap.dds", so "abc.xyz" becomes "abc.minimap.dds". That path
                                // is tried under startupPath first, and if nothing exists there
                                // the path is used as it stands.
                                resourcepath = frmMain.startupPath + "/" + map.MapFilename.Remove(map.MapFilename.Length - 3) + "minimap.dds";
                                if (!File.Exists(resourcepath))
                                {
                                    resourcepath = map.MapFilename.Remove(map.MapFilename.Length - 3) + "minimap.dds";
                                }
                            }
                        }
                        using (Bitmap bitmap = GetBitmap(resourcepath))
                        {
                            if (bitmap != null)
                            {
                                PanelOperation.rotateBitmap(bitmap, rotation);
                                PanelOperation.putMapAtPosition(bitmap, thumb, picgraphics, _playerflagimage, _computerflagimage, _supplyimage);
                            }
                            else
                            {
                                // Used only when GetBitmap returned null, which happens when both
                                // the minimap and the cached fallback are missing.
                                using (Bitmap nominimage = ImageHandler.LoadBitmap(frmMain.startupPath + "\\map\\_nominimap.dds"))
                                {
                                    PanelOperation.putMapAtPosition(nominimage, thumb, picgraphics, _playerflagimage, _computerflagimage, _supplyimage);
                                }
                            }
                        }

                        Font font = new Font("Arial", 8);
                        // Tile number, file name and suggested regions are written 40, 50 and 60
                        // pixels below the tile's top-left corner.
                        Drawing.DrawStringOutlined("#" + i.ToString(), picgraphics, font, thumb.Gridtopleft.X - 10, thumb.Gridtopleft.Y + 40);
                        if (map != null)
                        {
                            Drawing.DrawStringOutlined(map.MapFilename, picgraphics, font, thumb.Gridtopleft.X - 10, thumb.Gridtopleft.Y + 50);
                            Drawing.DrawStringOutlined("Suggested region(s): " + map.Region, picgraphics, font, thumb.Gridtopleft.X - 10, thumb.Gridtopleft.Y + 60);
                        }
                        font.Dispose();

                    }

                    picgraphics.Dispose();

                    // Reached only after a successful draw; if an exception is thrown, this step
                    // is skipped, and the error is logged and shown.
                    picOperation.Enabled = true;
                }
                catch (Exception e)
                {
                    Logger.WriteToLog("Error:" + e.Message);
                    MessageBox.Show("Error loading minimaps: " + e.Message, "Error");
                }
            }
        }

        /// <summary>
        /// The caller owns the returned bitmap. On a cache hit it gets a clone. On a miss the
        /// loaded bitmap is returned and a clone is cached. A failed load gives a clone of
        /// _nominimap, or null, and is not cached, so it is tried again on the next redraw.
        /// </summary>
        private Bitmap GetBitmap(string minimapfile)
        {
            Bitmap bitmap;
            if (_minimaps.ContainsKey(minimapfile))
            {
                bitmap = (Bitmap)_minimaps[minimapfile].Clone();
            }
            else
            {
                bitmap = ImageHandler.LoadBitmap(minimapfile);
                if (bitmap == null)
                {
                   bitmap = _nominimap != null ? (Bitmap)_nominimap.Clone() : null;
                }
                else
                {
                    _minimaps.Add(minimapfile, (Bitmap)bitmap.Clone());
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Loads the selected tile's values into the tile controls with their handlers detached, so
        /// nothing is written back and no redraw runs. A Rotate outside -1 to 3 leaves the radio
        /// buttons as they were. NumericUpDown throws ArgumentOutOfRangeException for values
        /// outside its range, so Owner must be 0 or 1 here.
        /// </summary>
        private void UpdateForm(MapThumbnail thumb)
        {
            switch (thumb.Rotate)
            {
                case -1:
                    rbnMinus1.CheckedChanged -= rbnMinus1_CheckedChanged;
                    rbnMinus1.Checked = true;
                    rbnMinus1.CheckedChanged += rbnMinus1_CheckedChanged;
                    break;
                case 0:
                    rbn0.CheckedChanged -= rbn0_CheckedChanged;
                    rbn0.Checked = true;
                    rbn0.CheckedChanged += rbn0_CheckedChanged;
                    break;
                case 1:
                    rbn1.CheckedChanged -= rbn1_CheckedChanged;
                    rbn1.Checked = true;
                    rbn1.CheckedChanged += rbn1_CheckedChanged;
                    break;
                case 2:
                    rbn2.CheckedChanged -= rbn2_CheckedChanged;
                    rbn2.Checked = true;
                    rbn2.CheckedChanged += rbn2_CheckedChanged;
                    break;
                case 3:
                    rbn3.CheckedChanged -= rbn3_CheckedChanged;
                    rbn3.Checked = true;
                    rbn3.CheckedChanged += rbn3_CheckedChanged;
                    break;
            }
            numOwner.ValueChanged -= numOwner_ValueChanged;
            numOwner.Value = thumb.Owner + 1;
            numOwner.ValueChanged += numOwner_ValueChanged;
            chkSupply.CheckedChanged -= chkSupply_CheckedChanged;
            chkSupply.Checked = thumb.Supply;
            chkSupply.CheckedChanged += chkSupply_CheckedChanged;

            chkSea.CheckedChanged -= chkSea_CheckedChanged;
            chkSea.Checked = thumb.Sea;
            chkSea.CheckedChanged += chkSea_CheckedChanged;

            numVictoryPoints.ValueChanged -= numVictoryPoints_ValueChanged;
            numVictoryPoints.Value = thumb.Victorypoints;
            numVictoryPoints.ValueChanged += numVictoryPoints_ValueChanged;
            // The label box raises no change event here; the label is only committed by Enter in
            // txtMapLabel_KeyDown.
            txtMapLabel.Text = thumb.Label;
        }

        /// <summary>
        /// Copies the form into _template and writes it to its XML file. A date is stored only
        /// while its picker is enabled, so an unchecked date leaves the template's value as it was.
        /// Slot 0 of the lists is the player and slot 1 the computer; each slot is overwritten when
        /// it exists and appended otherwise.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (_template == null)
            {
                return;
            }
            _template.Name = txtName.Text;
            _template.Region = lstRegion.SelectedIndex;
            if (dtpStartDate.Enabled)
            {
                _template.StartDate = dtpStartDate.Value;
            }
            if (dtpEndDate.Enabled)
            {
                _template.EndDate = dtpEndDate.Value;
            }
            // Slot 0 is the player and slot 1 the computer. The nation id is stored, where 0 is
            // "Any" and -1 is no selection.
            if (_template.PlayerNations.Count > 0)
            {
                _template.PlayerNations[0] = getNationIdAt(lstPlayerNation.SelectedIndex);
            }
            else
            {
                _template.PlayerNations.Add(getNationIdAt(lstPlayerNation.SelectedIndex));
            }
            if (_template.PlayerNations.Count > 1)
            {
                _template.PlayerNations[1] = getNationIdAt(lstComputerNation.SelectedIndex);
            }
            else
            {
                _template.PlayerNations.Add(getNationIdAt(lstComputerNation.SelectedIndex));
            }
            if (_template.Playerunits.Count > 0)
            {
                _template.Playerunits[0] = Convert.ToInt32(numPlayerUnits.Value);
            }
            else
            {
                _template.Playerunits.Add(Convert.ToInt32(numPlayerUnits.Value));
            }
            if (_template.Playerunits.Count > 1)
            {
                _template.Playerunits[1] = Convert.ToInt32(numComputerUnits.Value);
            }
            else
            {
                _template.Playerunits.Add(Convert.ToInt32(numComputerUnits.Value));
            }
            // A new template has no file yet. The typed name has leading backslashes trimmed and
            // gets ".xml" appended inside the operations folder, so "\foo" becomes
            // operations\foo.xml. Cancel or an empty name returns without writing, though the
            // form's values are already in _template.
            if (_template.XmlFilename == null || _template.XmlFilename == string.Empty)
            {
                frmTextBox dialog = new frmTextBox();
                dialog.Text = "Enter Operation Filename";
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK && dialog.textBox1.Text != string.Empty)
                {
                    _template.XmlFilename = Path.Combine(frmMain.startupPath + "\\operations\\", dialog.textBox1.Text.TrimStart('\\') + ".xml");
                }
                else
                {
                    return;
                }
            }
            // The file is read before the operation is written, and WriteXML runs only when
            // WriteOperation reports success.
            FileHandlerXML writer = new FileHandlerXML(_template.XmlFilename);
            writer.ReadXML();
            bool status = writer.WriteOperation(_template);
            if (status)
            {
                writer.WriteXML();
                // Update opertation xml dropdown list
                DirectoryInfo dir = new DirectoryInfo(frmMain.startupPath + "\\operations\\");
                FileInfo[] optfiles = dir.GetFiles("*.xml");
                // The list is rebuilt from the folder so a newly named file appears.
                cboSelectOperation.Items.Clear();
                foreach (FileInfo file in optfiles)
                {
                    cboSelectOperation.Items.Add(file.FullName);
                }
                MessageBox.Show("Operation data saved (this operation only)", "Save Successful");
            }
            else
            {
                MessageBox.Show("Unable to save operation data", "Save Failed");
            }
        }

        /// <summary>
        /// Selects the tile under the click, or creates one for an empty cell, then shows its
        /// values and redraws.
        /// </summary>
        private void picOperation_MouseUp(object sender, MouseEventArgs e)
        {
            MapThumbnail thumb = _template.getMapAtPixel(e.Location);
            if (thumb != null)
            {
                _selectedThumbnail = thumb;
                UpdateForm(_selectedThumbnail);
            }
            else
            {
                // CREATE NEW THUMBNAIL IN TEMPLATE AND SELECT THAT ONE
                int col = e.X / 220;
                // Example: a click at (450, 230) gives column 2 and row 1, with a top-left corner
                // of (460, 240).
                int row = e.Y / 220;
                Point point = new Point(col, row);
                _selectedThumbnail = new MapThumbnail(point);
                _selectedThumbnail.Gridtopleft = new Point((point.X * 220) + SPACING, (point.Y * 220) + SPACING);
                _selectedThumbnail.Gridsize = new Size(MAPSIZE, MAPSIZE);
                _selectedThumbnail.Gridspacing = SPACING;
                // The new tile joins the template at once, so it is drawn and saved even before a
                // map is picked.
                _template.Mapthumbnails.Add(_selectedThumbnail);
                UpdateForm(_selectedThumbnail);
            }
            displayMaps();
            picOperation.Refresh();
        }

        /// <summary>
        /// "No Map" takes the thumbnail out of the template but keeps it selected. Picking a real
        /// or random map afterwards adds it back.
        /// </summary>
        private void cboSelectMap_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_selectedThumbnail != null)
            {
                string mapfilename = cboSelectMap.Text;
                if (mapfilename.Equals(_nomapstring))
                {
                    _template.Mapthumbnails.Remove(_selectedThumbnail);
                }
                else if (mapfilename.Equals(_randommapstring))
                {
                    // An empty filename stands for a random map.
                    mapfilename = string.Empty;
                }

                // A random or a real map puts a removed tile back.
                if (!mapfilename.Equals(_nomapstring) && !_template.Mapthumbnails.Contains(_selectedThumbnail))
                {
                    _template.Mapthumbnails.Add(_selectedThumbnail);
                }

                // With "No Map" the tile keeps the "No Map" text as its filename while it is out
                // of the template.
                _selectedThumbnail.MapFilename = mapfilename;
                displayMaps();
            }
        }

        private void btnDone_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void rbn0_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for the button being cleared as well as the one being set.
            // Acting only when Checked is true avoids writing the old rotation and redrawing
            // twice. The same holds for the other four rotation buttons.
            if (_selectedThumbnail != null)
            {
                if (rbn0.Checked)
                {
                    _selectedThumbnail.Rotate = 0;
                    displayMaps();
                }
            }
        }

        private void rbn1_CheckedChanged(object sender, EventArgs e)
        {
            if (_selectedThumbnail != null)
            {
                if (rbn1.Checked)
                {
                    _selectedThumbnail.Rotate = 1;
                    displayMaps();
                }
            }
        }

        private void rbn2_CheckedChanged(object sender, EventArgs e)
        {
            if (_selectedThumbnail != null)
            {
                if (rbn2.Checked)
                {
                    _selectedThumbnail.Rotate = 2;
                    displayMaps();
                }
            }
        }

        private void rbn3_CheckedChanged(object sender, EventArgs e)
        {
            if (_selectedThumbnail != null)
            {
                if (rbn3.Checked)
                {
                    _selectedThumbnail.Rotate = 3;
                    displayMaps();
                }
            }
        }

        private void rbnMinus1_CheckedChanged(object sender, EventArgs e)
        {
            if (_selectedThumbnail != null)
            {
                if (rbnMinus1.Checked)
                {
                    _selectedThumbnail.Rotate = -1;
                    displayMaps();
                }
            }
        }

        private void numOwner_ValueChanged(object sender, EventArgs e)
        {
            if (_selectedThumbnail != null)
            {
                // The control shows 1 or 2, and the tile stores 0 or 1.
                _selectedThumbnail.Owner = Convert.ToInt32(numOwner.Value) - 1;
                displayMaps();
            }
        }

        private void chkSupply_CheckedChanged(object sender, EventArgs e)
        {
            if (_selectedThumbnail != null)
            {
                if (chkSupply.Checked)
                {
                    _selectedThumbnail.Supply = true;
                }
                else
                {
                    _selectedThumbnail.Supply = false;
                }
                displayMaps();
            }
        }

        private void chkSea_CheckedChanged(object sender, EventArgs e)
        {
            if (_selectedThumbnail != null)
            {
                if (chkSea.Checked)
                {
                    // A sea tile is drawn with the sea image whatever map it has.
                    _selectedThumbnail.Sea = true;
                }
                else
                {
                    _selectedThumbnail.Sea = false;
                }
                displayMaps();
            }
        }

        private void numVictoryPoints_ValueChanged(object sender, EventArgs e)
        {
            if (_selectedThumbnail != null)
            {
                _selectedThumbnail.Victorypoints = Convert.ToInt32(numVictoryPoints.Value);
                displayMaps();
            }
        }

        private void chkStartDate_CheckedChanged(object sender, EventArgs e)
        {
            // The picker's Enabled state is what btnSave_Click checks to decide whether to store
            // this date.
            dtpStartDate.Enabled = chkStartDate.Checked;
        }

        private void chkEndDate_CheckedChanged(object sender, EventArgs e)
        {
            dtpEndDate.Enabled = chkEndDate.Checked;
        }

        private void btnNewOperation_Click(object sender, EventArgs e)
        {
            frmNewOperation dialog = new frmNewOperation();
            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                int rows = Convert.ToInt32(dialog.numRows.Value);
                int cols = Convert.ToInt32(dialog.numCols.Value);
                List<MapThumbnail> thumbs = new List<MapThumbnail>();
                // Tiles are created column by column with only a grid position; the other tile
                // values are left unset here.
                for (int i = 0; i < cols; i++)
                {
                    for (int j = 0; j < rows; j++)
                    {
                        MapThumbnail thumb = new MapThumbnail(new Point(i, j));
                        thumbs.Add(thumb);
                    }
                }
                // Replaces the current template. Any unsaved edits are dropped, and no tile of the
                // old template stays selected.
                _template = new OperationTemplate();
                _selectedThumbnail = null;
                _template.Mapthumbnails = thumbs;
                displayMaps();
            }
        }

        /// <summary>
        /// The nation lists hold "Any" at position 0 and then the nations in order.
        /// </summary>
        private int getNationIdAt(int index)
        {
            // Example: index 3 gives _nations[2].Id, "Any" (0) gives 0, and no selection (-1)
            // gives -1.
            return index > 0 ? _nations[index - 1].Id : index;
        }

        private void lstPlayerNation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The old flag is disposed before it is replaced; the handler is detached during
            // operation loading, so this runs only for selections the user makes.
            _playerflagimage.Dispose();
            if (lstPlayerNation.SelectedIndex > 0)
            {
                _playerflagimage = Image.FromFile(frmMain.startupPath + _nations[lstPlayerNation.SelectedIndex - 1].Icon);
            }
            else
            {
                _playerflagimage = Image.FromFile(frmMain.startupPath + "/map/_p1.bmp");
            }
            displayMaps();
        }

        private void lstComputerNation_SelectedIndexChanged(object sender, EventArgs e)
        {
            _computerflagimage.Dispose();
            if (lstComputerNation.SelectedIndex > 0)
            {
                _computerflagimage = Image.FromFile(frmMain.startupPath + _nations[lstComputerNation.SelectedIndex - 1].Icon);
            }
            else
            {
                _computerflagimage = Image.FromFile(frmMain.startupPath + "/map/_p2.bmp");
            }
            displayMaps();
        }

        private void txtMapLabel_KeyDown(object sender, KeyEventArgs e)
        {
            if (_selectedThumbnail != null)
            {
                // The label is committed only on Enter; an empty box clears it to null so no label
                // is stored.
                if (e.KeyValue == (int)Keys.Enter)
                {
                    if (txtMapLabel.Text != string.Empty)
                    {
                        _selectedThumbnail.Label = txtMapLabel.Text;
                    }
                    else
                    {
                        _selectedThumbnail.Label = null;
                    }
                    displayMaps();
                }
            }
        }
    }
}
