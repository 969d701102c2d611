namespace Fenlevia.Mod.Plc3
{
    partial class InPsDlg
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
            this.labelName = new System.Windows.Forms.Label();
            this.name = new System.Windows.Forms.TextBox();
            this.labelServer = new System.Windows.Forms.Label();
            this.server = new System.Windows.Forms.TextBox();
            this.labelPort = new System.Windows.Forms.Label();
            this.port = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cancel = new System.Windows.Forms.Button();
            this.ok = new System.Windows.Forms.Button();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labels and fields
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(12, 15);
            this.labelName.Text = Resource.LabelName;
            this.name.Location = new System.Drawing.Point(90, 12);
            this.name.Name = "name";
            this.name.Size = new System.Drawing.Size(220, 20);
            this.labelServer.AutoSize = true;
            this.labelServer.Location = new System.Drawing.Point(12, 41);
            this.labelServer.Text = Resource.LabelServer;
            this.server.Location = new System.Drawing.Point(90, 38);
            this.server.Name = "server";
            this.server.Size = new System.Drawing.Size(220, 20);
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(12, 67);
            this.labelPort.Text = Resource.LabelPort;
            this.port.Location = new System.Drawing.Point(90, 64);
            this.port.Name = "port";
            this.port.Size = new System.Drawing.Size(220, 20);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel);
            this.flowLayoutPanel1.Controls.Add(this.ok);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Size = new System.Drawing.Size(324, 35);
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Name = "cancel";
            this.cancel.Text = Resource.ButtonCancel;
            this.ok.Name = "ok";
            this.ok.Text = Resource.ButtonOk;
            this.ok.Click += new System.EventHandler(this.OnOKClick);
            // 
            // InPsDlg
            // 
            this.AcceptButton = this.ok;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(324, 130);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.name);
            this.Controls.Add(this.labelServer);
            this.Controls.Add(this.server);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.port);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InPsDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Resource.InPsDlgTitle;
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox name;
        private System.Windows.Forms.Label labelServer;
        private System.Windows.Forms.TextBox server;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.TextBox port;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button cancel;
        private System.Windows.Forms.Button ok;
    }
}
