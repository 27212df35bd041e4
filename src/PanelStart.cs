/*
 * Start-menu user control with an info label and buttons that have no handlers of their own, so
 * owners wire them up through the public fields. Captions stay data-bound to application settings,
 * and a background image is loaded when present.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using CampaignGenerator;


namespace CampaignGenerator
{
    public class PanelStart : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Fields
        public Button btnSettings;
        public Button btnStartCampaign;
        public Button btnQuit;
        public Label lblStartText;
        public Button btnMapEditor;
        public Button btnOperationEditor;
        public Button btnBackup;
        public Button btnRestore;

        public PanelStart()
        {
            this.InitializeComponent();
            // The background image is optional: it is loaded only if the file exists under the
            // startup path's image folder, otherwise the default background stays.
            string bgimage = frmMain.startupPath + "\\image\\panelStart.jpg";
            if (File.Exists(bgimage))
            {
                BackgroundImage = ImageHandler.LoadBitmap(bgimage);
            }
        }

        /// <summary>
        /// Every button's Text is bound to a named Settings.Default entry with OnPropertyChanged
        /// updates, and the controls are anchored None so they keep their place relative to the
        /// control's centre on resize.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblStartText = new System.Windows.Forms.Label();
            this.btnRestore = new System.Windows.Forms.Button();
            this.btnBackup = new System.Windows.Forms.Button();
            this.btnOperationEditor = new System.Windows.Forms.Button();
            this.btnMapEditor = new System.Windows.Forms.Button();
            this.btnQuit = new System.Windows.Forms.Button();
            this.btnSettings = new System.Windows.Forms.Button();
            this.btnStartCampaign = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblStartText
            // 
            this.lblStartText.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblStartText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblStartText.Location = new System.Drawing.Point(7, 6);
            this.lblStartText.Name = "lblStartText";
            this.lblStartText.Size = new System.Drawing.Size(344, 68);
            this.lblStartText.TabIndex = 3;
            this.lblStartText.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnRestore
            // 
            this.btnRestore.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnRestore.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelStart_RestoreCampaign", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnRestore.Location = new System.Drawing.Point(79, 175);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(200, 23);
            this.btnRestore.TabIndex = 3;
            this.btnRestore.Text = global::CampaignGenerator.Properties.Settings.Default.PanelStart_RestoreCampaign;
            this.btnRestore.UseVisualStyleBackColor = true;
            // 
            // btnBackup
            // 
            this.btnBackup.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnBackup.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelStart_BackupCampaign", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnBackup.Location = new System.Drawing.Point(79, 146);
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.Size = new System.Drawing.Size(200, 23);
            this.btnBackup.TabIndex = 2;
            this.btnBackup.Text = global::CampaignGenerator.Properties.Settings.Default.PanelStart_BackupCampaign;
            this.btnBackup.UseVisualStyleBackColor = true;
            // 
            // btnOperationEditor
            // 
            this.btnOperationEditor.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOperationEditor.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelStart_OperationEditor", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnOperationEditor.Location = new System.Drawing.Point(79, 233);
            this.btnOperationEditor.Name = "btnOperationEditor";
            this.btnOperationEditor.Size = new System.Drawing.Size(200, 23);
            this.btnOperationEditor.TabIndex = 5;
            this.btnOperationEditor.Text = global::CampaignGenerator.Properties.Settings.Default.PanelStart_OperationEditor;
            this.btnOperationEditor.UseVisualStyleBackColor = true;
            // 
            // btnMapEditor
            // 
            this.btnMapEditor.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnMapEditor.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelStart_MapDataEditor", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnMapEditor.Location = new System.Drawing.Point(79, 204);
            this.btnMapEditor.Name = "btnMapEditor";
            this.btnMapEditor.Size = new System.Drawing.Size(200, 23);
            this.btnMapEditor.TabIndex = 4;
            this.btnMapEditor.Text = global::CampaignGenerator.Properties.Settings.Default.PanelStart_MapDataEditor;
            this.btnMapEditor.UseVisualStyleBackColor = true;
            // 
            // btnQuit
            // 
            this.btnQuit.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnQuit.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelStart_Quit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnQuit.Location = new System.Drawing.Point(66, 262);
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.Size = new System.Drawing.Size(227, 23);
            this.btnQuit.TabIndex = 6;
            this.btnQuit.Text = global::CampaignGenerator.Properties.Settings.Default.PanelStart_Quit;
            this.btnQuit.UseVisualStyleBackColor = true;
            // 
            // btnSettings
            // 
            this.btnSettings.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSettings.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelStart_Settings", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnSettings.Location = new System.Drawing.Point(79, 117);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(200, 23);
            this.btnSettings.TabIndex = 1;
            this.btnSettings.Text = global::CampaignGenerator.Properties.Settings.Default.PanelStart_Settings;
            this.btnSettings.UseVisualStyleBackColor = true;
            // 
            // btnStartCampaign
            // 
            this.btnStartCampaign.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnStartCampaign.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelStart_StartaNewCampaign", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnStartCampaign.Location = new System.Drawing.Point(66, 88);
            this.btnStartCampaign.Name = "btnStartCampaign";
            this.btnStartCampaign.Size = new System.Drawing.Size(227, 23);
            this.btnStartCampaign.TabIndex = 0;
            this.btnStartCampaign.Text = global::CampaignGenerator.Properties.Settings.Default.PanelStart_StartaNewCampaign;
            this.btnStartCampaign.UseVisualStyleBackColor = true;
            // 
            // PanelStart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.btnRestore);
            this.Controls.Add(this.btnBackup);
            this.Controls.Add(this.btnOperationEditor);
            this.Controls.Add(this.btnMapEditor);
            this.Controls.Add(this.lblStartText);
            this.Controls.Add(this.btnQuit);
            this.Controls.Add(this.btnSettings);
            this.Controls.Add(this.btnStartCampaign);
            this.DoubleBuffered = true;
            this.Name = "PanelStart";
            this.Size = new System.Drawing.Size(358, 300);
            this.ResumeLayout(false);

        }
    }
}
