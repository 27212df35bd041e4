/*
 * A settings dialog lets the user pick three folders with one shared folder browser, toggle check
 * boxes whose captions are bound to application settings, and run extraction of map and icon pak
 * files from the game folder. The caller passes the pak lists through the write-only properties
 * before extraction runs, then reads MapsExtracted afterwards. Done closes the form with
 * DialogResult.OK. The file also declares a struct pairing a rarity string with a start and end
 * date.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

#endregion Using

namespace CampaignGenerator
{
    public class frmSettings : BaseForm
    {
        /// <summary>
        /// Relative pak paths from the caller. It starts as an empty list, so if the list is never
        /// set, extraction finds nothing.
        /// </summary>
        private List<string> _mappakfiles = new List<string>();

        private List<string> _iconpakfiles = new List<string>();

        /// <summary>
        /// Seeded by the constructor. Extraction sets it to true only when at least one map pak is
        /// listed, and any missing map or icon file sets it back to false.
        /// </summary>
        private bool _mapsExtracted;

        private IContainer components;

        private Label lblFolderGame;

        private FolderBrowserDialog folderBrowser;

        private Button btnFolderGame;

        private Button btnFolderMod;

        private Label lblFolderMod;

        private Button btnFolderSave;

        private Label lblFolderSave;

        public TextBox txtFolderGame;

        public TextBox txtFolderMod;

        public TextBox txtFolderSave;

        public CheckBox chkConsumption;

        private OpenFileDialog openFileDialog;

        public CheckBox chkPlayerOrders;

        public CheckBox chkEasy;

        private PictureBox pictureBox1;

        private Button btnDone;

        public CheckBox chkNoNightBattles;

        public Label lblVersion;

        public CheckBox chkPlayerHold;

        public CheckBox chkUseUnitsRandomComputerBonus;

        private Label lblExtractMaps;

        private Button btnExtractAllMaps;

        public frmSettings(string version,
                           bool mapsExtracted)
        {
            InitializeComponent();

            _mapsExtracted = mapsExtracted;

            // Once extraction is done, the button stays disabled, so it cannot be repeated from
            // this dialog.
            if (_mapsExtracted)
                btnExtractAllMaps.Enabled = false;

            // The version is appended after the designer text "version:  ".
            lblVersion.Text = lblVersion.Text + version;
        }

        /// <summary>
        /// Set the list of map pak files to extract from the Men of War original content folder.
        /// </summary>
        public List<string> Mappakfiles
        {
            set
            {
                _mappakfiles = value;
            }
        }

        /// <summary>
        /// Set the list of icon pak files to extract from the Men of War original content folder.
        /// </summary>
        public List<string> Iconpakfiles
        {
            set
            {
                _iconpakfiles = value;
            }
        }

        /// <summary>
        /// Whether or not the maps have been extracted from the Men of War original content folder.
        /// </summary>
        public bool MapsExtracted
        {
            get
            {
                return _mapsExtracted;
            }
            set
            {
                _mapsExtracted = value;
            }
        }

        private void btnFolderGame_Click(object sender, System.EventArgs e)
        {
            // The current text seeds the browser so it opens at that folder. Description is reset
            // on each click because the same instance serves all three folder buttons.
            folderBrowser.SelectedPath = txtFolderGame.Text;

            folderBrowser.Description = "Select the main Men of War folder";

            folderBrowser.ShowDialog(this);

            // The dialog result is not checked, so the text box receives SelectedPath whichever
            // way the dialog closed.
            txtFolderGame.Text = folderBrowser.SelectedPath;
        }

        private void btnFolderMod_Click(object sender, System.EventArgs e)
        {
            folderBrowser.SelectedPath = txtFolderMod.Text;

            folderBrowser.Description = "Select the Campaign mod mission folder";

            folderBrowser.ShowDialog(this);

            txtFolderMod.Text = folderBrowser.SelectedPath;
        }

        private void btnFolderSave_Click(object sender, System.EventArgs e)
        {
            folderBrowser.SelectedPath = txtFolderSave.Text;

            folderBrowser.Description = "Select the Campaign save folder";

            folderBrowser.ShowDialog(this);

            txtFolderSave.Text = folderBrowser.SelectedPath;
        }

        private void btnExtractAllMaps_Click(object sender, System.EventArgs e)
        {
            lblExtractMaps.Text = "Please wait...";

            // Pumps pending messages so the label repaints before the extraction below blocks the
            // UI thread.
            Application.DoEvents();

            string menOfWarFolder = txtFolderGame.Text;

            if (System.IO.Directory.Exists(menOfWarFolder))
            {
                // If the map list is empty, the flag keeps its prior value. With two map paks
                // where the second is missing, the first is still extracted but the flag ends up
                // false.
                if (_mappakfiles.Count > 0) _mapsExtracted = true;

                string pakFileFullPath;
                foreach(string mapPakFile in _mappakfiles)
                {
                    // The leading backslashes are trimmed because Path.Combine returns a rooted
                    // second argument unchanged. Without the trim, "\\data\\x.pak" would ignore
                    // the game folder entirely.
                    pakFileFullPath = System.IO.Path.Combine(menOfWarFolder, mapPakFile.TrimStart('\\'));

                    if (System.IO.File.Exists(pakFileFullPath))
                    {
                        // Output goes under the application's startup path, with "/" appended as
                        // the separator.
                        FileHandlerPak.ExtractAllMaps(pakFileFullPath, frmMain.startupPath + "/");
                    }
                    else
                    {
                        _mapsExtracted = false;
                        MessageBox.Show("File not found: " + pakFileFullPath + "\nCheck that the Men of War folder is entered correctly and map pak files are listed correctly in Settings.xml.", "File Not Found");
                    }
                }

                // Icon paks are processed even when no map paks are listed. A missing icon pak
                // also clears the flag.
                foreach(string iconPakFile in _iconpakfiles)
                {
                    pakFileFullPath = System.IO.Path.Combine(menOfWarFolder, iconPakFile.TrimStart('\\'));

                    if(System.IO.File.Exists(pakFileFullPath))
                    {
                        FileHandlerPak.ExtractIcons(pakFileFullPath, frmMain.startupPath + "/");
                    }
                    else
                    {
                        _mapsExtracted = false;
                        MessageBox.Show("File not found: " + pakFileFullPath + "\nCheck that the Men of War folder is entered correctly and icon pak files are listed correctly in Settings.xml.", "File Not Found");
                    }
                }
            }
            else
            {
                // When the folder is missing, the flag is left unchanged, and the label below
                // still reads "Done".
                MessageBox.Show("Folder not found: " + menOfWarFolder + "\nCheck that the Men of War folder is entered correctly in Settings.xml.", "Folder Not Found");
            }

            lblExtractMaps.Text = "Done";

            // The success message and the disabling of the button both depend only on the flag. If
            // it was already true from an earlier run and this run found no folder, the message
            // still appears.
            if(_mapsExtracted)
            {
                btnExtractAllMaps.Enabled = false;

                MessageBox.Show("All Original Maps Extracted", "Operation Complete");
            }
        }

        private void btnDone_Click(object sender, System.EventArgs e)
        {
            // Done keeps the edits; closing the window any other way drops them.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Display the html page telling how to use this form.
        /// </summary>
        private void frmSettings_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            // Opens setup.htm as a relative path through the standard help viewer.
            Help.ShowHelp(this, "setup.htm");
        }

        /// <summary>
        /// Cancel the window's built-in context-sensitive help.
        /// We'll show a help page instead.
        /// </summary>
        protected override void OnHelpButtonClicked(CancelEventArgs e)
        {
            // Cancel is set before the base call raises HelpButtonClicked. This suppresses the
            // form's question-mark cursor mode, while the subscribed handler still runs and opens
            // the help page.
            e.Cancel = true;
            
            base.OnHelpButtonClicked(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.txtFolderGame = new System.Windows.Forms.TextBox();
            this.btnFolderGame = new System.Windows.Forms.Button();
            this.btnFolderMod = new System.Windows.Forms.Button();
            this.txtFolderMod = new System.Windows.Forms.TextBox();
            this.btnFolderSave = new System.Windows.Forms.Button();
            this.txtFolderSave = new System.Windows.Forms.TextBox();
            this.lblVersion = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.chkPlayerHold = new System.Windows.Forms.CheckBox();
            this.chkNoNightBattles = new System.Windows.Forms.CheckBox();
            this.btnDone = new System.Windows.Forms.Button();
            this.chkEasy = new System.Windows.Forms.CheckBox();
            this.chkPlayerOrders = new System.Windows.Forms.CheckBox();
            this.lblExtractMaps = new System.Windows.Forms.Label();
            this.btnExtractAllMaps = new System.Windows.Forms.Button();
            this.chkConsumption = new System.Windows.Forms.CheckBox();
            this.lblFolderSave = new System.Windows.Forms.Label();
            this.lblFolderMod = new System.Windows.Forms.Label();
            this.lblFolderGame = new System.Windows.Forms.Label();
            this.chkUseUnitsRandomComputerBonus = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // txtFolderGame
            // 
            this.txtFolderGame.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFolderGame.Enabled = false;
            this.txtFolderGame.Location = new System.Drawing.Point(121, 9);
            this.txtFolderGame.Name = "txtFolderGame";
            this.txtFolderGame.Size = new System.Drawing.Size(532, 20);
            this.txtFolderGame.TabIndex = 1;
            // 
            // btnFolderGame
            // 
            this.btnFolderGame.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFolderGame.Location = new System.Drawing.Point(659, 9);
            this.btnFolderGame.Name = "btnFolderGame";
            this.btnFolderGame.Size = new System.Drawing.Size(26, 20);
            this.btnFolderGame.TabIndex = 2;
            this.btnFolderGame.Text = "...";
            this.btnFolderGame.UseVisualStyleBackColor = true;
            this.btnFolderGame.Click += new System.EventHandler(this.btnFolderGame_Click);
            // 
            // btnFolderMod
            // 
            this.btnFolderMod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFolderMod.Location = new System.Drawing.Point(659, 35);
            this.btnFolderMod.Name = "btnFolderMod";
            this.btnFolderMod.Size = new System.Drawing.Size(26, 20);
            this.btnFolderMod.TabIndex = 5;
            this.btnFolderMod.Text = "...";
            this.btnFolderMod.UseVisualStyleBackColor = true;
            this.btnFolderMod.Click += new System.EventHandler(this.btnFolderMod_Click);
            // 
            // txtFolderMod
            // 
            this.txtFolderMod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFolderMod.Enabled = false;
            this.txtFolderMod.Location = new System.Drawing.Point(121, 35);
            this.txtFolderMod.Name = "txtFolderMod";
            this.txtFolderMod.Size = new System.Drawing.Size(532, 20);
            this.txtFolderMod.TabIndex = 4;
            // 
            // btnFolderSave
            // 
            this.btnFolderSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFolderSave.Location = new System.Drawing.Point(659, 61);
            this.btnFolderSave.Name = "btnFolderSave";
            this.btnFolderSave.Size = new System.Drawing.Size(26, 20);
            this.btnFolderSave.TabIndex = 8;
            this.btnFolderSave.Text = "...";
            this.btnFolderSave.UseVisualStyleBackColor = true;
            this.btnFolderSave.Click += new System.EventHandler(this.btnFolderSave_Click);
            // 
            // txtFolderSave
            // 
            this.txtFolderSave.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFolderSave.Location = new System.Drawing.Point(121, 61);
            this.txtFolderSave.Name = "txtFolderSave";
            this.txtFolderSave.Size = new System.Drawing.Size(532, 20);
            this.txtFolderSave.TabIndex = 7;
            // 
            // lblVersion
            // 
            this.lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblVersion.Location = new System.Drawing.Point(11, 247);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(96, 13);
            this.lblVersion.TabIndex = 19;
            this.lblVersion.Text = "version:  ";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::CampaignGenerator.Properties.Resources.DCGbanner;
            this.pictureBox1.Location = new System.Drawing.Point(-1, 263);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(699, 37);
            this.pictureBox1.TabIndex = 18;
            this.pictureBox1.TabStop = false;
            // 
            // chkPlayerHold
            // 
            this.chkPlayerHold.AutoSize = true;
            this.chkPlayerHold.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmSettings_PlayerUnitsBeginSettoHoldPosition", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkPlayerHold.Location = new System.Drawing.Point(121, 169);
            this.chkPlayerHold.Name = "chkPlayerHold";
            this.chkPlayerHold.Size = new System.Drawing.Size(376, 17);
            this.chkPlayerHold.TabIndex = 20;
            this.chkPlayerHold.Text = global::CampaignGenerator.Properties.Settings.Default.frmSettings_PlayerUnitsBeginSettoHoldPosition;
            this.chkPlayerHold.UseVisualStyleBackColor = true;
            // 
            // chkNoNightBattles
            // 
            this.chkNoNightBattles.AutoSize = true;
            this.chkNoNightBattles.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmSettings_NoNightBattles", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkNoNightBattles.Location = new System.Drawing.Point(121, 238);
            this.chkNoNightBattles.Name = "chkNoNightBattles";
            this.chkNoNightBattles.Size = new System.Drawing.Size(103, 17);
            this.chkNoNightBattles.TabIndex = 18;
            this.chkNoNightBattles.Text = global::CampaignGenerator.Properties.Settings.Default.frmSettings_NoNightBattles;
            this.chkNoNightBattles.UseVisualStyleBackColor = true;
            // 
            // btnDone
            // 
            this.btnDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDone.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmSettings_Done", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnDone.Image = global::CampaignGenerator.Properties.Resources.icon_done;
            this.btnDone.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnDone.Location = new System.Drawing.Point(581, 234);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(104, 23);
            this.btnDone.TabIndex = 0;
            this.btnDone.Text = global::CampaignGenerator.Properties.Settings.Default.frmSettings_Done;
            this.btnDone.UseVisualStyleBackColor = true;
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // chkEasy
            // 
            this.chkEasy.AutoSize = true;
            this.chkEasy.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmSettings_Easy", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkEasy.Location = new System.Drawing.Point(121, 192);
            this.chkEasy.Name = "chkEasy";
            this.chkEasy.Size = new System.Drawing.Size(196, 17);
            this.chkEasy.TabIndex = 17;
            this.chkEasy.Text = global::CampaignGenerator.Properties.Settings.Default.frmSettings_Easy;
            this.chkEasy.UseVisualStyleBackColor = true;
            // 
            // chkPlayerOrders
            // 
            this.chkPlayerOrders.AutoSize = true;
            this.chkPlayerOrders.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmSettings_PlayerUnitsBeginwithOrders", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkPlayerOrders.Location = new System.Drawing.Point(121, 146);
            this.chkPlayerOrders.Name = "chkPlayerOrders";
            this.chkPlayerOrders.Size = new System.Drawing.Size(168, 17);
            this.chkPlayerOrders.TabIndex = 16;
            this.chkPlayerOrders.Text = global::CampaignGenerator.Properties.Settings.Default.frmSettings_PlayerUnitsBeginwithOrders;
            this.chkPlayerOrders.UseVisualStyleBackColor = true;
            // 
            // lblExtractMaps
            // 
            this.lblExtractMaps.AutoSize = true;
            this.lblExtractMaps.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmSettings_Dothisonlyonceafterinstall", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblExtractMaps.Location = new System.Drawing.Point(248, 99);
            this.lblExtractMaps.Name = "lblExtractMaps";
            this.lblExtractMaps.Size = new System.Drawing.Size(142, 13);
            this.lblExtractMaps.TabIndex = 10;
            this.lblExtractMaps.Text = global::CampaignGenerator.Properties.Settings.Default.frmSettings_Dothisonlyonceafterinstall;
            // 
            // btnExtractAllMaps
            // 
            this.btnExtractAllMaps.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmSettings_ExtractAllMaps", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnExtractAllMaps.Location = new System.Drawing.Point(121, 93);
            this.btnExtractAllMaps.Name = "btnExtractAllMaps";
            this.btnExtractAllMaps.Size = new System.Drawing.Size(121, 24);
            this.btnExtractAllMaps.TabIndex = 9;
            this.btnExtractAllMaps.Text = global::CampaignGenerator.Properties.Settings.Default.frmSettings_ExtractAllMaps;
            this.btnExtractAllMaps.UseVisualStyleBackColor = true;
            this.btnExtractAllMaps.Click += new System.EventHandler(this.btnExtractAllMaps_Click);
            // 
            // chkConsumption
            // 
            this.chkConsumption.AutoSize = true;
            this.chkConsumption.Checked = true;
            this.chkConsumption.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkConsumption.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmSettings_FuelAmmoComsumptionEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkConsumption.Location = new System.Drawing.Point(121, 123);
            this.chkConsumption.Name = "chkConsumption";
            this.chkConsumption.Size = new System.Drawing.Size(488, 17);
            this.chkConsumption.TabIndex = 14;
            this.chkConsumption.Text = global::CampaignGenerator.Properties.Settings.Default.frmSettings_FuelAmmoComsumptionEnabled;
            this.chkConsumption.UseVisualStyleBackColor = true;
            // 
            // lblFolderSave
            // 
            this.lblFolderSave.AutoSize = true;
            this.lblFolderSave.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmSettings_SaveFolder", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblFolderSave.Location = new System.Drawing.Point(12, 61);
            this.lblFolderSave.Name = "lblFolderSave";
            this.lblFolderSave.Size = new System.Drawing.Size(64, 13);
            this.lblFolderSave.TabIndex = 6;
            this.lblFolderSave.Text = global::CampaignGenerator.Properties.Settings.Default.frmSettings_SaveFolder;
            // 
            // lblFolderMod
            // 
            this.lblFolderMod.AutoSize = true;
            this.lblFolderMod.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmSettings_ModFolder", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblFolderMod.Location = new System.Drawing.Point(12, 35);
            this.lblFolderMod.Name = "lblFolderMod";
            this.lblFolderMod.Size = new System.Drawing.Size(86, 13);
            this.lblFolderMod.TabIndex = 3;
            this.lblFolderMod.Text = global::CampaignGenerator.Properties.Settings.Default.frmSettings_ModFolder;
            // 
            // lblFolderGame
            // 
            this.lblFolderGame.AutoSize = true;
            this.lblFolderGame.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmSettings_MenofWarFolder", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblFolderGame.Location = new System.Drawing.Point(12, 9);
            this.lblFolderGame.Name = "lblFolderGame";
            this.lblFolderGame.Size = new System.Drawing.Size(95, 13);
            this.lblFolderGame.TabIndex = 0;
            this.lblFolderGame.Text = global::CampaignGenerator.Properties.Settings.Default.frmSettings_MenofWarFolder;
            // 
            // chkUseUnitsRandomComputerBonus
            // 
            this.chkUseUnitsRandomComputerBonus.AutoSize = true;
            this.chkUseUnitsRandomComputerBonus.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "frmSettings_UnitsRandomComputerBonus", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkUseUnitsRandomComputerBonus.Location = new System.Drawing.Point(121, 215);
            this.chkUseUnitsRandomComputerBonus.Name = "chkUseUnitsRandomComputerBonus";
            this.chkUseUnitsRandomComputerBonus.Size = new System.Drawing.Size(288, 17);
            this.chkUseUnitsRandomComputerBonus.TabIndex = 21;
            this.chkUseUnitsRandomComputerBonus.Text = global::CampaignGenerator.Properties.Settings.Default.frmSettings_UnitsRandomComputerBonus;
            this.chkUseUnitsRandomComputerBonus.UseVisualStyleBackColor = true;
            // 
            // frmSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(697, 312);
            this.Controls.Add(this.chkUseUnitsRandomComputerBonus);
            this.Controls.Add(this.chkPlayerHold);
            this.Controls.Add(this.chkNoNightBattles);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.chkEasy);
            this.Controls.Add(this.chkPlayerOrders);
            this.Controls.Add(this.lblExtractMaps);
            this.Controls.Add(this.btnExtractAllMaps);
            this.Controls.Add(this.chkConsumption);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.btnFolderSave);
            this.Controls.Add(this.txtFolderSave);
            this.Controls.Add(this.lblFolderSave);
            this.Controls.Add(this.btnFolderMod);
            this.Controls.Add(this.txtFolderMod);
            this.Controls.Add(this.lblFolderMod);
            this.Controls.Add(this.btnFolderGame);
            this.Controls.Add(this.txtFolderGame);
            this.Controls.Add(this.lblFolderGame);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(640, 350);
            this.Name = "frmSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Settings";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.frmSettings_HelpButtonClicked);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Represents a rarity override of an entity type, read from its rarityoverrides element
    /// </summary>
    public struct RarityOverride
    {
        /// <summary>
        /// The rarity is kept as a string exactly as given, and the two dates are stored
        /// unvalidated, so enddate may precede startdate.
        /// </summary>
        public string rarity;

        public DateTime startdate;

        public DateTime enddate;

        public RarityOverride(string Rarity,
                              DateTime Startdate,
                              DateTime Enddate)
        {
            rarity = Rarity;
            startdate = Startdate;
            enddate = Enddate;
        }
    }
}
