namespace Fenlevia.Mod.Plc3
{
    partial class OutPsDlg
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
            this.namePanel = new System.Windows.Forms.Panel();
            this.labelName = new System.Windows.Forms.Label();
            this.name = new System.Windows.Forms.TextBox();
            this.labelServer = new System.Windows.Forms.Label();
            this.server = new System.Windows.Forms.TextBox();
            this.labelPort = new System.Windows.Forms.Label();
            this.port = new System.Windows.Forms.TextBox();
            this.filterPanel = new System.Windows.Forms.Panel();
            this.labelFilter = new System.Windows.Forms.Label();
            this.filter = new System.Windows.Forms.TextBox();
            this.applyFilter = new System.Windows.Forms.Button();
            this.assignedOnly = new System.Windows.Forms.CheckBox();
            this.labelMemoryArea = new System.Windows.Forms.Label();
            this.memoryType = new System.Windows.Forms.ComboBox();
            this.variableView = new Fenlevia.Visual.Tree.Tree.TreeViewAdv();
            this.signalPanel = new System.Windows.Forms.Panel();
            this.labelSignal = new System.Windows.Forms.Label();
            this.signal = new System.Windows.Forms.ComboBox();
            this.assign = new System.Windows.Forms.Button();
            this.clear = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cancel = new System.Windows.Forms.Button();
            this.ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // namePanel
            // 
            this.namePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.namePanel.Size = new System.Drawing.Size(700, 35);
            this.namePanel.Controls.Add(this.labelName);
            this.namePanel.Controls.Add(this.name);
            this.namePanel.Controls.Add(this.labelServer);
            this.namePanel.Controls.Add(this.server);
            this.namePanel.Controls.Add(this.labelPort);
            this.namePanel.Controls.Add(this.port);
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(6, 10);
            this.labelName.Text = Resource.LabelName;
            this.name.Location = new System.Drawing.Point(90, 7);
            this.name.Name = "name";
            this.name.Size = new System.Drawing.Size(170, 20);
            this.labelServer.AutoSize = true;
            this.labelServer.Location = new System.Drawing.Point(270, 10);
            this.labelServer.Text = Resource.LabelServer;
            this.server.Location = new System.Drawing.Point(330, 7);
            this.server.Name = "server";
            this.server.Size = new System.Drawing.Size(170, 20);
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(510, 10);
            this.labelPort.Text = Resource.LabelPort;
            this.port.Location = new System.Drawing.Point(545, 7);
            this.port.Name = "port";
            this.port.Size = new System.Drawing.Size(150, 20);
            // 
            // filterPanel
            // 
            this.filterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.filterPanel.Size = new System.Drawing.Size(700, 35);
            this.filterPanel.Controls.Add(this.labelFilter);
            this.filterPanel.Controls.Add(this.filter);
            this.filterPanel.Controls.Add(this.applyFilter);
            this.filterPanel.Controls.Add(this.assignedOnly);
            this.filterPanel.Controls.Add(this.labelMemoryArea);
            this.filterPanel.Controls.Add(this.memoryType);
            this.labelFilter.AutoSize = true;
            this.labelFilter.Location = new System.Drawing.Point(6, 10);
            this.labelFilter.Text = Resource.LabelFilter;
            this.filter.Location = new System.Drawing.Point(90, 7);
            this.filter.Name = "filter";
            this.filter.Size = new System.Drawing.Size(170, 20);
            this.applyFilter.Location = new System.Drawing.Point(265, 5);
            this.applyFilter.Name = "applyFilter";
            this.applyFilter.Text = Resource.ButtonApply;
            this.applyFilter.Click += new System.EventHandler(this.OnApplyFilterClick);
            this.assignedOnly.AutoSize = true;
            this.assignedOnly.Location = new System.Drawing.Point(350, 9);
            this.assignedOnly.Name = "assignedOnly";
            this.assignedOnly.Text = Resource.AssignedOnly;
            this.assignedOnly.CheckedChanged += new System.EventHandler(this.OnAssignedOnlyCheckedChanged);
            this.labelMemoryArea.AutoSize = true;
            this.labelMemoryArea.Location = new System.Drawing.Point(460, 10);
            this.labelMemoryArea.Text = Resource.LabelMemoryArea;
            this.memoryType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.memoryType.Location = new System.Drawing.Point(545, 6);
            this.memoryType.Name = "memoryType";
            this.memoryType.Size = new System.Drawing.Size(150, 21);
            this.memoryType.SelectedIndexChanged += new System.EventHandler(this.OnMemoryTypeSelectedIndexChanged);
            // 
            // variableView
            // 
            this.variableView.Columns.Add(new Fenlevia.Visual.Tree.Tree.TreeColumn { Header = Resource.ColumnName, Width = 250 });
            this.variableView.Columns.Add(new Fenlevia.Visual.Tree.Tree.TreeColumn { Header = Resource.ColumnDataType, Width = 120 });
            this.variableView.Columns.Add(new Fenlevia.Visual.Tree.Tree.TreeColumn { Header = Resource.ColumnSection, Width = 100 });
            this.variableView.Columns.Add(new Fenlevia.Visual.Tree.Tree.TreeColumn { Header = Resource.ColumnOffset, Width = 60 });
            this.variableView.Columns.Add(new Fenlevia.Visual.Tree.Tree.TreeColumn { Header = Resource.ColumnSignal, Width = 150 });
            this.variableView.CheckBoxes = false;
            this.variableView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.variableView.Name = "variableView";
            this.variableView.UseColumns = true;
            // 
            // signalPanel
            // 
            this.signalPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.signalPanel.Size = new System.Drawing.Size(700, 35);
            this.signalPanel.Controls.Add(this.labelSignal);
            this.signalPanel.Controls.Add(this.signal);
            this.signalPanel.Controls.Add(this.assign);
            this.signalPanel.Controls.Add(this.clear);
            this.labelSignal.AutoSize = true;
            this.labelSignal.Location = new System.Drawing.Point(6, 10);
            this.labelSignal.Text = Resource.LabelSignal;
            this.signal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.signal.Location = new System.Drawing.Point(90, 6);
            this.signal.Name = "signal";
            this.signal.Size = new System.Drawing.Size(170, 21);
            this.assign.Location = new System.Drawing.Point(265, 5);
            this.assign.Name = "assign";
            this.assign.Text = Resource.ButtonAssign;
            this.assign.Click += new System.EventHandler(this.OnAssignClick);
            this.clear.Location = new System.Drawing.Point(345, 5);
            this.clear.Name = "clear";
            this.clear.Text = Resource.ButtonClear;
            this.clear.Click += new System.EventHandler(this.OnClearClick);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel);
            this.flowLayoutPanel1.Controls.Add(this.ok);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Size = new System.Drawing.Size(700, 35);
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Name = "cancel";
            this.cancel.Text = Resource.ButtonCancel;
            this.ok.Name = "ok";
            this.ok.Text = Resource.ButtonOk;
            this.ok.Click += new System.EventHandler(this.OnOKClick);
            // 
            // OutPsDlg
            // 
            this.AcceptButton = this.ok;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(700, 480);
            this.Controls.Add(this.variableView);
            this.Controls.Add(this.filterPanel);
            this.Controls.Add(this.namePanel);
            this.Controls.Add(this.signalPanel);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "OutPsDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Resource.OutPsDlgTitle;
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel namePanel;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox name;
        private System.Windows.Forms.Label labelServer;
        private System.Windows.Forms.TextBox server;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.TextBox port;
        private System.Windows.Forms.Panel filterPanel;
        private System.Windows.Forms.Label labelFilter;
        private System.Windows.Forms.TextBox filter;
        private System.Windows.Forms.Button applyFilter;
        private System.Windows.Forms.CheckBox assignedOnly;
        private System.Windows.Forms.Label labelMemoryArea;
        private System.Windows.Forms.ComboBox memoryType;
        private Fenlevia.Visual.Tree.Tree.TreeViewAdv variableView;
        private System.Windows.Forms.Panel signalPanel;
        private System.Windows.Forms.Label labelSignal;
        private System.Windows.Forms.ComboBox signal;
        private System.Windows.Forms.Button assign;
        private System.Windows.Forms.Button clear;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button cancel;
        private System.Windows.Forms.Button ok;
    }
}
