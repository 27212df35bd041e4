namespace CampaignGenerator
{
    partial class PanelOperation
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.btnDone = new System.Windows.Forms.Button();
            this.picOperation = new ScrollPictureBox();
            this.lblDaysRemaining = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnDone
            // 
            this.btnDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDone.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelOperation_Done", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnDone.Image = global::CampaignGenerator.Properties.Resources.icon_done;
            this.btnDone.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnDone.Location = new System.Drawing.Point(561, 499);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(104, 23);
            this.btnDone.TabIndex = 0;
            this.btnDone.Text = global::CampaignGenerator.Properties.Settings.Default.PanelOperation_Done;
            this.btnDone.UseVisualStyleBackColor = true;
            // 
            // picOperation
            // 
            this.picOperation.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.picOperation.AutoScroll = true;
            this.picOperation.Image = null;
            this.picOperation.Location = new System.Drawing.Point(13, 9);
            this.picOperation.Name = "picOperation";
            this.picOperation.Size = new System.Drawing.Size(653, 487);
            this.picOperation.TabIndex = 2;
            this.picOperation.TabStop = false;
            this.picOperation.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picOperation_MouseMove);
            this.picOperation.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picOperation_MouseDown);
            this.picOperation.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picOperation_MouseUp);
            // 
            // lblDaysRemaining
            // 
            this.lblDaysRemaining.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDaysRemaining.Location = new System.Drawing.Point(10, 504);
            this.lblDaysRemaining.Name = "lblDaysRemaining";
            this.lblDaysRemaining.Size = new System.Drawing.Size(545, 23);
            this.lblDaysRemaining.TabIndex = 3;
            // 
            // PanelOperation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblDaysRemaining);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.picOperation);
            this.DoubleBuffered = true;
            this.Name = "PanelOperation";
            this.Size = new System.Drawing.Size(679, 534);
            this.ResumeLayout(false);

        }

        #endregion

        private ScrollPictureBox picOperation;
        public System.Windows.Forms.Button btnDone;
        private System.Windows.Forms.Label lblDaysRemaining;
    }
}
