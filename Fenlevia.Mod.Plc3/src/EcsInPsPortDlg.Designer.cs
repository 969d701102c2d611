namespace Fenlevia.Mod.Plc3
{
    partial class EcsInPsPortDlg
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.signals = new System.Windows.Forms.DataGridView();
            this.signalName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.signalType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cancel = new System.Windows.Forms.Button();
            this.ok = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.signals)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // signals: the last row adds a signal, the Delete key removes the selected rows
            // 
            this.signals.AllowUserToAddRows = true;
            this.signals.AllowUserToDeleteRows = true;
            this.signals.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.signals.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.signalName,
            this.signalType});
            this.signals.Dock = System.Windows.Forms.DockStyle.Fill;
            this.signals.Name = "signals";
            this.signalName.HeaderText = Resource.ColumnName;
            this.signalName.Name = "signalName";
            this.signalType.HeaderText = Resource.ColumnDataType;
            this.signalType.Name = "signalType";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel);
            this.flowLayoutPanel1.Controls.Add(this.ok);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Size = new System.Drawing.Size(404, 35);
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Name = "cancel";
            this.cancel.Text = Resource.ButtonCancel;
            this.ok.Name = "ok";
            this.ok.Text = Resource.ButtonOk;
            this.ok.Click += new System.EventHandler(this.OnOKClick);
            // 
            // EcsInPsPortDlg
            // 
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(404, 300);
            this.Controls.Add(this.signals);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "EcsInPsPortDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Resource.EcsInPsPortDlgTitle;
            ((System.ComponentModel.ISupportInitialize)(this.signals)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DataGridView signals;
        private System.Windows.Forms.DataGridViewTextBoxColumn signalName;
        private System.Windows.Forms.DataGridViewComboBoxColumn signalType;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button cancel;
        private System.Windows.Forms.Button ok;
    }
}
