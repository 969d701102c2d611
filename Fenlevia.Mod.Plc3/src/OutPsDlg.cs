using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Plc3.Ga.Client;

using Fenlevia.Scheme.Sdk;
using Fenlevia.Utils;
using Fenlevia.Visual.Tree.Tree.NodeControls;

namespace Fenlevia.Mod.Plc3
{
    /// <summary>
    /// Properties of a PLC3 output block: its name and which signal of its input port goes to
    /// which controller variable.
    /// </summary>
    public partial class OutPsDlg : Form
    {
        private Document _doc;
        private XmlElement _xmlPS;
        private Handler _client;
        private SymbolManager _symbolManager;
        private OutModel _model;
        /// <summary>
        /// The input port's signals, in the order of the signal combo box items.
        /// </summary>
        private List<XmlElement> _signals = new List<XmlElement>();

        public OutPsDlg(Document doc, XmlElement xmlPs, XmlElement signalList)
        {
            _doc = doc;
            _xmlPS = xmlPs;
            InitializeComponent();
            name.Text = XmlHelper.GetParam(xmlPs, "name");
            server.Text = XmlHelper.GetParam(xmlPs, "server");
            port.Text = XmlHelper.GetParam(xmlPs, "port");
            memoryType.Items.AddRange(Resource.MemoryAreas.Split('|'));
            memoryType.SelectedIndex = 0;
            if (signalList != null)
            {
                foreach (XmlElement signalRef in signalList.ChildNodes)
                {
                    XmlElement signal = _doc.GetSignal(signalRef);
                    _signals.Add(signal);
                    this.signal.Items.Add(XmlHelper.GetParam(signal, "name"));
                }
            }
            try
            {
                _client = InPortDlg.OpenClient(_doc, xmlPs);
                _symbolManager = new SymbolManager(_client);
            }
            catch (Exception)
            {
                // As in InPortDlg, the dialog then opens without a model; OK saves only the fields.
                MessageBox.Show(Resource.ErrorConnect, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string[] properties = { "Name", "DataType", "Section", "Offset", "SignalName" };
            NodeStateIcon nodeStateIcon = new NodeStateIcon();
            nodeStateIcon.DataPropertyName = "Icon";
            nodeStateIcon.ParentColumn = variableView.Columns[0];
            variableView.NodeControls.Add(nodeStateIcon);
            for (int col = 0; col < properties.Length; col++)
            {
                NodeTextBox node = new NodeTextBox();
                node.DataPropertyName = properties[col];
                node.ParentColumn = variableView.Columns[col];
                variableView.NodeControls.Add(node);
            }

            _model = new OutModel(_client, _symbolManager, LoadAssignments());
            variableView.Model = _model;
        }

        /// <summary>
        /// Reads the block's "signalTypeMap" params, "signal id/variable name/value type", back
        /// into the map of assigned variables. Maps of a signal or a variable that is gone are
        /// left out.
        /// </summary>
        private Dictionary<string, XmlElement> LoadAssignments()
        {
            Dictionary<string, XmlElement> assigned = new Dictionary<string, XmlElement>();
            foreach (XmlElement param in SignalTypeMaps())
            {
                string[] map = param.InnerText.Split('/');
                XmlElement signal = _doc.GetXmlObjectById(Convert.ToUInt32(map[0]));
                if (signal != null && _symbolManager.Find(map[1]) != null)
                    assigned[map[1]] = signal;
            }
            return assigned;
        }

        private List<XmlElement> SignalTypeMaps()
        {
            List<XmlElement> maps = new List<XmlElement>();
            foreach (XmlNode node in _xmlPS.ChildNodes)
            {
                XmlElement param = node as XmlElement;
                if (param != null && param.GetAttribute("name") == "signalTypeMap")
                    maps.Add(param);
            }
            return maps;
        }

        private OutItem SelectedItem()
        {
            return variableView.SelectedNode == null ? null : variableView.SelectedNode.Tag as OutItem;
        }

        private void OnAssignClick(object sender, EventArgs e)
        {
            OutItem item = SelectedItem();
            if (item == null || !item.IsPrimitiv || signal.SelectedIndex < 0)
                return;
            // The map keeps an existing entry, so a variable's earlier signal goes first.
            item.Signal = null;
            item.Signal = _signals[signal.SelectedIndex];
            variableView.Refresh();
        }

        private void OnClearClick(object sender, EventArgs e)
        {
            OutItem item = SelectedItem();
            if (item == null)
                return;
            item.Signal = null;
            variableView.Refresh();
        }

        /// <summary>
        /// Writes one "signalTypeMap" param per assigned variable in place of the earlier ones.
        /// Ancestor entries of the map carry no signal and are left out. Without a connection the
        /// maps stay as they are, and name, server and port are still saved.
        /// </summary>
        private void OnOKClick(object sender, EventArgs e)
        {
            if (_model != null)
            {
                foreach (XmlElement param in SignalTypeMaps())
                    _xmlPS.RemoveChild(param);
                foreach (KeyValuePair<string, XmlElement> pair in _model.ActiveList)
                {
                    if (pair.Value == null)
                        continue;
                    OutItem item = new OutItem(_symbolManager.Find(pair.Key), _model.ActiveList, pair.Value);
                    XmlElement param = _xmlPS.OwnerDocument.CreateElement("param");
                    param.SetAttribute("name", "signalTypeMap");
                    param.SetAttribute("type", "string");
                    param.InnerText = XmlHelper.GetObjectID(pair.Value) + "/" + pair.Key + "/" + item.ValueDataType;
                    _xmlPS.AppendChild(param);
                }
            }
            XmlHelper.SetParam(_xmlPS, "name", "string", name.Text);
            XmlHelper.SetParam(_xmlPS, "server", "string", server.Text);
            XmlHelper.SetParam(_xmlPS, "port", "string", port.Text);
            _doc.Modified = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (_client != null)
            {
                _client.Close();
                _client.Dispose();
                _client = null;
            }
        }

        private void OnApplyFilterClick(object sender, EventArgs e)
        {
            if (_model == null)
                return;
            _model.Filter = filter.Text;
            ReloadTree();
        }

        private void OnAssignedOnlyCheckedChanged(object sender, EventArgs e)
        {
            if (_model == null)
                return;
            _model.AssignedOnly = assignedOnly.Checked;
            ReloadTree();
        }

        private void OnMemoryTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_model == null)
                return;
            // The combo box items follow the order of the MemoryType values.
            _model.MemoryTypeValue = (MemoryType)memoryType.SelectedIndex;
            ReloadTree();
        }

        private void ReloadTree()
        {
            variableView.Model = null;
            variableView.Model = _model;
        }
    }
}
