// Stand-in for the editor's tree-with-columns control (namespaces Fenlevia.Visual.Tree.Tree and
// .NodeControls), drawn on a WinForms TreeView with check boxes: a row shows its item's column
// properties, its check box is the NodeCheckBox property, expanding asks the model for children,
// setting Model reloads, and SelectedNode.Tag is the item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Fenlevia.Visual.Tree.Tree.NodeControls;

namespace Fenlevia.Visual.Tree.Tree
{
    [Flags]
    public enum GridLineStyle { None = 0, Horizontal = 1, Vertical = 2 }

    public class TreePath
    {
        public TreePath(object[] fullPath)
        {
            FullPath = fullPath;
        }

        public object[] FullPath { get; private set; }

        public bool IsEmpty()
        {
            return FullPath.Length == 0;
        }
    }

    public abstract class TreeModelBase
    {
        public abstract IEnumerable GetChildren(TreePath treePath);
        public abstract bool IsLeaf(TreePath treePath);
    }

    public class TreeColumn
    {
        public string Header { get; set; }
        public int Width { get; set; }
        public bool Sortable { get; set; }
        public SortOrder SortOrder { get; set; }
    }

    public class TreeViewAdv : TreeView
    {
        readonly List<TreeColumn> _columns = new List<TreeColumn>();
        readonly List<NodeControl> _nodeControls = new List<NodeControl>();
        TreeModelBase _model;
        bool _syncing;

        public TreeViewAdv()
        {
            CheckBoxes = true;
            HideSelection = false;
        }

        public List<TreeColumn> Columns { get { return _columns; } }
        public List<NodeControl> NodeControls { get { return _nodeControls; } }
        /// <summary>
        /// UseColumns, LoadOnDemand, AsyncExpanding, GridLineStyle, DragDropMarkColor and
        /// DefaultToolTipProvider are only stored in this stub and change nothing, while the real
        /// tree-with-columns control uses them for its column layout, child loading, grid lines,
        /// drag marks and tool tips.
        /// </summary>
        public bool UseColumns { get; set; }
        public bool LoadOnDemand { get; set; }
        public bool AsyncExpanding { get; set; }
        public GridLineStyle GridLineStyle { get; set; }
        public Color DragDropMarkColor { get; set; }
        public object DefaultToolTipProvider { get; set; }

        public TreeModelBase Model
        {
            get { return _model; }
            set
            {
                _model = value;
                Nodes.Clear();
                if (_model != null)
                    LoadChildren(Nodes, new object[0]);
            }
        }

        void LoadChildren(TreeNodeCollection nodes, object[] path)
        {
            _syncing = true;
            foreach (object item in _model.GetChildren(new TreePath(path)))
            {
                TreeNode node = new TreeNode(RowText(item)) { Tag = item };
                node.Checked = CheckValue(item);
                if (!_model.IsLeaf(new TreePath(path.Concat(new[] { item }).ToArray())))
                    node.Nodes.Add(new TreeNode());
                nodes.Add(node);
            }
            _syncing = false;
        }

        static object[] PathOf(TreeNode node)
        {
            List<object> path = new List<object>();
            for (; node != null; node = node.Parent)
                path.Insert(0, node.Tag);
            return path.ToArray();
        }

        /// <summary>
        /// In this stub each row is one plain text: each column's NodeTextBox values are joined
        /// with " | " and empty cells are dropped. The real control draws each column in its own
        /// cell. A NodeStateIcon is never drawn here, and a NodeTextBox's Trimming and
        /// DisplayHiddenContentInToolTip are ignored.
        /// </summary>
        string RowText(object item)
        {
            IEnumerable<string> cells = _columns.Select(column => string.Join(" ", _nodeControls
                .Where(control => control.ParentColumn == column && control is NodeTextBox)
                .Select(control => Convert.ToString(control.GetValue(item)))));
            return string.Join(" | ", cells.Where(cell => cell.Length > 0));
        }

        bool CheckValue(object item)
        {
            NodeCheckBox checkBox = _nodeControls.OfType<NodeCheckBox>().FirstOrDefault();
            return checkBox != null && Convert.ToBoolean(checkBox.GetValue(item));
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag == null)
            {
                e.Node.Nodes.Clear();
                LoadChildren(e.Node.Nodes, PathOf(e.Node));
            }
            base.OnBeforeExpand(e);
        }

        /// <summary>A check writes the item's property; every row then shows what its item holds.</summary>
        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            if (_syncing || e.Node.Tag == null)
                return;
            NodeCheckBox checkBox = _nodeControls.OfType<NodeCheckBox>().FirstOrDefault();
            if (checkBox != null && checkBox.EditEnabled)
                checkBox.SetValue(e.Node.Tag, e.Node.Checked);
            Refresh();
            base.OnAfterCheck(e);
        }

        /// <summary>Shows again what the items of all loaded rows hold.</summary>
        public override void Refresh()
        {
            _syncing = true;
            Sync(Nodes);
            _syncing = false;
            base.Refresh();
        }

        void Sync(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag == null)
                    continue;
                node.Checked = CheckValue(node.Tag);
                node.Text = RowText(node.Tag);
                Sync(node.Nodes);
            }
        }
    }
}

namespace Fenlevia.Visual.Tree.Tree.NodeControls
{
    /// <summary>Shows one property of a row's item, named by DataPropertyName.</summary>
    public abstract class NodeControl
    {
        public string DataPropertyName { get; set; }
        public TreeColumn ParentColumn { get; set; }
        public bool EditEnabled { get; set; }

        internal object GetValue(object item)
        {
            return item.GetType().GetProperty(DataPropertyName).GetValue(item, null);
        }

        internal void SetValue(object item, object value)
        {
            item.GetType().GetProperty(DataPropertyName).SetValue(item, value, null);
        }
    }

    public class NodeTextBox : NodeControl
    {
        public StringTrimming Trimming { get; set; }
        public bool DisplayHiddenContentInToolTip { get; set; }
    }

    public class NodeCheckBox : NodeControl
    {
    }

    public class NodeStateIcon : NodeControl
    {
    }
}
