namespace Fenlevia.Mod.Plc3
{
    partial class EcsPSDlg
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
            this.table = new System.Windows.Forms.TableLayoutPanel();
            this.name = new System.Windows.Forms.TextBox();
            this.card = new System.Windows.Forms.NumericUpDown();
            this.channel = new System.Windows.Forms.NumericUpDown();
            this.vendor = new System.Windows.Forms.NumericUpDown();
            this.product = new System.Windows.Forms.NumericUpDown();
            this.revision = new System.Windows.Forms.NumericUpDown();
            this.serial = new System.Windows.Forms.NumericUpDown();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cancel = new System.Windows.Forms.Button();
            this.ok = new System.Windows.Forms.Button();
            this.table.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // table: one row a field, its label on the left
            // 
            this.table.ColumnCount = 2;
            this.table.AutoSize = true;
            this.table.Dock = System.Windows.Forms.DockStyle.Top;
            this.table.Padding = new System.Windows.Forms.Padding(6);
            string[] labels = { Resource.LabelName, Resource.LabelCard, Resource.LabelChannel, Resource.LabelVendor,
                Resource.LabelProduct, Resource.LabelRevision, Resource.LabelSerial };
            System.Windows.Forms.Control[] fields = { this.name, this.card, this.channel, this.vendor, this.product, this.revision, this.serial };
            string[] names = { "name", "card", "channel", "vendor", "product", "revision", "serial" };
            for (int i = 0; i < fields.Length; i++)
            {
                System.Windows.Forms.Label label = new System.Windows.Forms.Label();
                label.AutoSize = true;
                label.Anchor = System.Windows.Forms.AnchorStyles.Left;
                label.Text = labels[i];
                fields[i].Name = names[i];
                fields[i].Width = 200;
                this.table.Controls.Add(label, 0, i);
                this.table.Controls.Add(fields[i], 1, i);
            }
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel);
            this.flowLayoutPanel1.Controls.Add(this.ok);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Size = new System.Drawing.Size(304, 35);
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Name = "cancel";
            this.cancel.Text = Resource.ButtonCancel;
            this.ok.Name = "ok";
            this.ok.Text = Resource.ButtonOk;
            this.ok.Click += new System.EventHandler(this.OnOKClick);
            // 
            // EcsPSDlg
            // 
            this.AcceptButton = this.ok;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(304, 260);
            this.Controls.Add(this.table);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EcsPSDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Resource.EcsPSDlgTitle;
            this.table.ResumeLayout(false);
            this.table.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel table;
        private System.Windows.Forms.TextBox name;
        private System.Windows.Forms.NumericUpDown card;
        private System.Windows.Forms.NumericUpDown channel;
        private System.Windows.Forms.NumericUpDown vendor;
        private System.Windows.Forms.NumericUpDown product;
        private System.Windows.Forms.NumericUpDown revision;
        private System.Windows.Forms.NumericUpDown serial;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button cancel;
        private System.Windows.Forms.Button ok;
    }
}
