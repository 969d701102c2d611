namespace Fenlevia.Mod.Plc3
{
    partial class InPortDlg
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InPortDlg));
            this.variableView = new Fenlevia.Visual.Tree.Tree.TreeViewAdv();
            this.treeColumn1 = new Fenlevia.Visual.Tree.Tree.TreeColumn();
            this.treeColumn9 = new Fenlevia.Visual.Tree.Tree.TreeColumn();
            this.treeColumn7 = new Fenlevia.Visual.Tree.Tree.TreeColumn();
            this.treeColumn8 = new Fenlevia.Visual.Tree.Tree.TreeColumn();
            this.treeColumn2 = new Fenlevia.Visual.Tree.Tree.TreeColumn();
            this.treeColumn3 = new Fenlevia.Visual.Tree.Tree.TreeColumn();
            this.treeColumn4 = new Fenlevia.Visual.Tree.Tree.TreeColumn();
            this.treeColumn5 = new Fenlevia.Visual.Tree.Tree.TreeColumn();
            this.treeColumn6 = new Fenlevia.Visual.Tree.Tree.TreeColumn();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.memoryType = new System.Windows.Forms.ComboBox();
            this.activeOnly = new System.Windows.Forms.CheckBox();
            this.applyFilter = new System.Windows.Forms.Button();
            this.filter = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cancel = new System.Windows.Forms.Button();
            this.ok = new System.Windows.Forms.Button();
            this.contextMenuStrip.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // variableView
            // 
            this.variableView.BackColor = System.Drawing.SystemColors.Window;
            this.variableView.Columns.Add(this.treeColumn1);
            this.variableView.Columns.Add(this.treeColumn9);
            this.variableView.Columns.Add(this.treeColumn7);
            this.variableView.Columns.Add(this.treeColumn8);
            this.variableView.Columns.Add(this.treeColumn2);
            this.variableView.Columns.Add(this.treeColumn3);
            this.variableView.Columns.Add(this.treeColumn4);
            this.variableView.Columns.Add(this.treeColumn5);
            this.variableView.Columns.Add(this.treeColumn6);
            this.variableView.ContextMenuStrip = this.contextMenuStrip;
            this.variableView.DefaultToolTipProvider = null;
            resources.ApplyResources(this.variableView, "variableView");
            this.variableView.DragDropMarkColor = System.Drawing.Color.Black;
            this.variableView.GridLineStyle = ((Fenlevia.Visual.Tree.Tree.GridLineStyle)((Fenlevia.Visual.Tree.Tree.GridLineStyle.Horizontal | Fenlevia.Visual.Tree.Tree.GridLineStyle.Vertical)));
            this.variableView.LineColor = System.Drawing.SystemColors.ControlDark;
            this.variableView.Model = null;
            this.variableView.Name = "variableView";
            this.variableView.SelectedNode = null;
            this.variableView.UseColumns = true;
            // 
            // treeColumn1
            // 
            resources.ApplyResources(this.treeColumn1, "treeColumn1");
            this.treeColumn1.Sortable = true;
            this.treeColumn1.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // treeColumn9
            // 
            resources.ApplyResources(this.treeColumn9, "treeColumn9");
            this.treeColumn9.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // treeColumn7
            // 
            resources.ApplyResources(this.treeColumn7, "treeColumn7");
            this.treeColumn7.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // treeColumn8
            // 
            resources.ApplyResources(this.treeColumn8, "treeColumn8");
            this.treeColumn8.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // treeColumn2
            // 
            resources.ApplyResources(this.treeColumn2, "treeColumn2");
            this.treeColumn2.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // treeColumn3
            // 
            resources.ApplyResources(this.treeColumn3, "treeColumn3");
            this.treeColumn3.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // treeColumn4
            // 
            resources.ApplyResources(this.treeColumn4, "treeColumn4");
            this.treeColumn4.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // treeColumn5
            // 
            resources.ApplyResources(this.treeColumn5, "treeColumn5");
            this.treeColumn5.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // treeColumn6
            // 
            resources.ApplyResources(this.treeColumn6, "treeColumn6");
            this.treeColumn6.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyNameToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // copyNameToolStripMenuItem
            // 
            this.copyNameToolStripMenuItem.Name = "copyNameToolStripMenuItem";
            resources.ApplyResources(this.copyNameToolStripMenuItem, "copyNameToolStripMenuItem");
            this.copyNameToolStripMenuItem.Click += new System.EventHandler(this.OnCopyNameClick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.variableView);
            this.groupBox1.Controls.Add(this.panel1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.memoryType);
            this.panel1.Controls.Add(this.activeOnly);
            this.panel1.Controls.Add(this.applyFilter);
            this.panel1.Controls.Add(this.filter);
            this.panel1.Controls.Add(this.label1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // memoryType
            // 
            this.memoryType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.memoryType.FormattingEnabled = true;
            this.memoryType.Items.AddRange(new object[] {
            resources.GetString("memoryType.Items"),
            resources.GetString("memoryType.Items1"),
            resources.GetString("memoryType.Items2"),
            resources.GetString("memoryType.Items3"),
            resources.GetString("memoryType.Items4")});
            resources.ApplyResources(this.memoryType, "memoryType");
            this.memoryType.Name = "memoryType";
            this.memoryType.SelectedIndexChanged += new System.EventHandler(this.OnMemoryTypeSelectedIndexChanged);
            // 
            // activeOnly
            // 
            resources.ApplyResources(this.activeOnly, "activeOnly");
            this.activeOnly.Name = "activeOnly";
            this.activeOnly.UseVisualStyleBackColor = true;
            this.activeOnly.CheckedChanged += new System.EventHandler(this.OnActiveOnlyCheckedChanged);
            // 
            // applyFilter
            // 
            resources.ApplyResources(this.applyFilter, "applyFilter");
            this.applyFilter.Name = "applyFilter";
            this.applyFilter.UseVisualStyleBackColor = true;
            this.applyFilter.Click += new System.EventHandler(this.OnApplyFilterClick);
            // 
            // filter
            // 
            resources.ApplyResources(this.filter, "filter");
            this.filter.Name = "filter";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel);
            this.flowLayoutPanel1.Controls.Add(this.ok);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // cancel
            // 
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancel, "cancel");
            this.cancel.Name = "cancel";
            this.cancel.UseVisualStyleBackColor = true;
            this.cancel.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // ok
            // 
            resources.ApplyResources(this.ok, "ok");
            this.ok.Name = "ok";
            this.ok.UseVisualStyleBackColor = true;
            this.ok.Click += new System.EventHandler(this.OnOKClick);
            // 
            // InPortDlg
            // 
            this.AcceptButton = this.ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "InPortDlg";
            this.contextMenuStrip.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Fenlevia.Visual.Tree.Tree.TreeViewAdv variableView;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button cancel;
        private System.Windows.Forms.Button ok;
        private Fenlevia.Visual.Tree.Tree.TreeColumn treeColumn1;
        private Fenlevia.Visual.Tree.Tree.TreeColumn treeColumn2;
        private Fenlevia.Visual.Tree.Tree.TreeColumn treeColumn3;
        private Fenlevia.Visual.Tree.Tree.TreeColumn treeColumn4;
        private Fenlevia.Visual.Tree.Tree.TreeColumn treeColumn5;
        private Fenlevia.Visual.Tree.Tree.TreeColumn treeColumn6;
        private System.Windows.Forms.Panel panel1;
        private Fenlevia.Visual.Tree.Tree.TreeColumn treeColumn7;
        private Fenlevia.Visual.Tree.Tree.TreeColumn treeColumn8;
        private System.Windows.Forms.Button applyFilter;
        private System.Windows.Forms.TextBox filter;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem copyNameToolStripMenuItem;
        private System.Windows.Forms.CheckBox activeOnly;
        private Fenlevia.Visual.Tree.Tree.TreeColumn treeColumn9;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox memoryType;
    }
}
