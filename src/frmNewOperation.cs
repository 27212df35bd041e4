/*
 * Dialog whose OK and Cancel buttons, also pressed by Enter and Escape, end it with the matching
 * DialogResult.
 */
using System.Windows.Forms;

namespace CampaignGenerator
{
    /// <summary>
    /// Asks for the size of a new operation's grid; the caller reads numRows and numCols after OK.
    /// </summary>
    public class frmNewOperation : BaseForm
    {
        /// <summary>
        /// Public so callers can read Value; the minimum and starting value are both 1.
        /// </summary>
        public NumericUpDown numRows;
        public NumericUpDown numCols;
        private Label lblRows;
        private Label lblCols;
        private Button btnOK;
        private Button btnCancel;

        public frmNewOperation()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblRows = new System.Windows.Forms.Label();
            this.numRows = new System.Windows.Forms.NumericUpDown();
            this.lblCols = new System.Windows.Forms.Label();
            this.numCols = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numRows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCols)).BeginInit();
            this.SuspendLayout();
            // 
            // lblRows
            // 
            this.lblRows.Location = new System.Drawing.Point(12, 14);
            this.lblRows.Name = "lblRows";
            this.lblRows.Size = new System.Drawing.Size(60, 20);
            this.lblRows.Text = "Rows:";
            // 
            // numRows
            // 
            this.numRows.Location = new System.Drawing.Point(78, 12);
            this.numRows.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numRows.Name = "numRows";
            this.numRows.Size = new System.Drawing.Size(60, 20);
            this.numRows.TabIndex = 0;
            this.numRows.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblCols
            // 
            this.lblCols.Location = new System.Drawing.Point(12, 40);
            this.lblCols.Name = "lblCols";
            this.lblCols.Size = new System.Drawing.Size(60, 20);
            this.lblCols.Text = "Columns:";
            // 
            // numCols
            // 
            this.numCols.Location = new System.Drawing.Point(78, 38);
            this.numCols.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numCols.Name = "numCols";
            this.numCols.Size = new System.Drawing.Size(60, 20);
            this.numCols.TabIndex = 1;
            this.numCols.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(12, 70);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(93, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // frmNewOperation
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(182, 105);
            this.Controls.Add(this.lblRows);
            this.Controls.Add(this.numRows);
            this.Controls.Add(this.lblCols);
            this.Controls.Add(this.numCols);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNewOperation";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Start New Operation";
            ((System.ComponentModel.ISupportInitialize)(this.numRows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCols)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
