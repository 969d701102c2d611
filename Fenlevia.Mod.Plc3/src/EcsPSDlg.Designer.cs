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
            this.labelName = new System.Windows.Forms.Label();
            this.labelCard = new System.Windows.Forms.Label();
            this.labelChannel = new System.Windows.Forms.Label();
            this.labelVendor = new System.Windows.Forms.Label();
            this.labelProduct = new System.Windows.Forms.Label();
            this.labelRevision = new System.Windows.Forms.Label();
            this.labelSerial = new System.Windows.Forms.Label();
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
            this.table.Controls.Add(this.labelName, 0, 0);
            this.table.Controls.Add(this.name, 1, 0);
            this.table.Controls.Add(this.labelCard, 0, 1);
            this.table.Controls.Add(this.card, 1, 1);
            this.table.Controls.Add(this.labelChannel, 0, 2);
            this.table.Controls.Add(this.channel, 1, 2);
            this.table.Controls.Add(this.labelVendor, 0, 3);
            this.table.Controls.Add(this.vendor, 1, 3);
            this.table.Controls.Add(this.labelProduct, 0, 4);
            this.table.Controls.Add(this.product, 1, 4);
            this.table.Controls.Add(this.labelRevision, 0, 5);
            this.table.Controls.Add(this.revision, 1, 5);
            this.table.Controls.Add(this.labelSerial, 0, 6);
            this.table.Controls.Add(this.serial, 1, 6);
            // 
            // labelName
            // 
            this.labelName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelName.AutoSize = true;
            this.labelName.Name = "labelName";
            this.labelName.Text = Resource.LabelName;
            // 
            // name
            // 
            this.name.Name = "name";
            this.name.Width = 200;
            // 
            // labelCard
            // 
            this.labelCard.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCard.AutoSize = true;
            this.labelCard.Name = "labelCard";
            this.labelCard.Text = Resource.LabelCard;
            // 
            // card
            // 
            this.card.Name = "card";
            this.card.Width = 200;
            // 
            // labelChannel
            // 
            this.labelChannel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelChannel.AutoSize = true;
            this.labelChannel.Name = "labelChannel";
            this.labelChannel.Text = Resource.LabelChannel;
            // 
            // channel
            // 
            this.channel.Name = "channel";
            this.channel.Width = 200;
            // 
            // labelVendor
            // 
            this.labelVendor.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelVendor.AutoSize = true;
            this.labelVendor.Name = "labelVendor";
            this.labelVendor.Text = Resource.LabelVendor;
            // 
            // vendor
            // 
            this.vendor.Name = "vendor";
            this.vendor.Width = 200;
            // 
            // labelProduct
            // 
            this.labelProduct.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelProduct.AutoSize = true;
            this.labelProduct.Name = "labelProduct";
            this.labelProduct.Text = Resource.LabelProduct;
            // 
            // product
            // 
            this.product.Name = "product";
            this.product.Width = 200;
            // 
            // labelRevision
            // 
            this.labelRevision.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelRevision.AutoSize = true;
            this.labelRevision.Name = "labelRevision";
            this.labelRevision.Text = Resource.LabelRevision;
            // 
            // revision
            // 
            this.revision.Name = "revision";
            this.revision.Width = 200;
            // 
            // labelSerial
            // 
            this.labelSerial.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelSerial.AutoSize = true;
            this.labelSerial.Name = "labelSerial";
            this.labelSerial.Text = Resource.LabelSerial;
            // 
            // serial
            // 
            this.serial.Name = "serial";
            this.serial.Width = 200;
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
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelCard;
        private System.Windows.Forms.Label labelChannel;
        private System.Windows.Forms.Label labelVendor;
        private System.Windows.Forms.Label labelProduct;
        private System.Windows.Forms.Label labelRevision;
        private System.Windows.Forms.Label labelSerial;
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
