/*
 * A dialog that lets the user pick controller variables to become a port's signals. The
 * constructor connects to the controller, builds a SymbolManager on that client and binds the tree
 * columns. It then seeds an InPortModel with the port's existing signals, keyed by variable id.
 * Filter, active-only and memory-type changes drop string-valued entries from the active set and
 * rebind the same model. On OK, existing signals are kept, new ones are created from selected
 * items, and all other children of the signal list are removed. The client stays open until
 * OnClosed.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using Plc3.Ga.Client;

using Fenlevia.Scheme.Sdk;
using Fenlevia.Visual.Tree.Tree;
using Fenlevia.Utils;
using Fenlevia.Visual.Tree.Tree.NodeControls;
using System.Drawing;


namespace Fenlevia.Mod.Plc3
{
    public partial class InPortDlg : Form
    {
        #region Constructors and destructors
        private Port _port;
        private Document _doc;
        private Handler _client;
        private SymbolManager _symbolManager;
        private InPortModel _model;
        private XmlElement _xmlPS;

        /// <summary>
        /// Maps a variable id to its existing signal element; the same dictionary is handed to
        /// every InPortModel that LoadModel builds.
        /// </summary>
        private Dictionary<string, object> _activeSignals = new Dictionary<string, object>();
        /// <summary>
        /// Создает новый экземпляр <see cref="InPortDlg"/>.
        /// </summary>
        public InPortDlg(Port port, Document doc, XmlElement xmlPs)
        {
            _port = port;
            _doc = doc;
            _xmlPS = xmlPs;
            InitializeComponent();            
            // Set while _model is still null, so the SelectedIndexChanged event it raises returns
            // at once.
            memoryType.SelectedIndex = 0;
            // отынем данные из контроллера
            try
            {
                // If this fails, _model stays null and every handler returns early: OK does
                // nothing, but Cancel still closes the dialog.
                _client = OpenClient(_doc, xmlPs);
                _symbolManager = new SymbolManager(_client);
            }
            catch (Exception)
            {
                if (_client != null)
                {
                    _client.Close();
                    _client.Dispose();
                    _client = null;
                }
                MessageBox.Show(Resource.ErrorConnect, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            variableView.LoadOnDemand = true;
            variableView.AsyncExpanding = false;

            NodeStateIcon nodeStateIcon = new NodeStateIcon();
            NodeTextBox nodeName = new NodeTextBox();
            NodeCheckBox nodeCheckBox = new NodeCheckBox();
            NodeTextBox nodeDataType = new NodeTextBox();         
            NodeTextBox nodePhyMin = new NodeTextBox();          
            NodeTextBox nodePhyMax = new NodeTextBox();
            NodeTextBox nodeUnit = new NodeTextBox();
            NodeTextBox nodeComment = new NodeTextBox();
            NodeTextBox nodeSection = new NodeTextBox();
            NodeTextBox nodeOffset = new NodeTextBox();
            variableView.NodeControls.Add(nodeStateIcon);
            variableView.NodeControls.Add(nodeName);
            variableView.NodeControls.Add(nodeCheckBox);
            variableView.NodeControls.Add(nodeDataType);
            variableView.NodeControls.Add(nodePhyMin);
            variableView.NodeControls.Add(nodePhyMax);
            variableView.NodeControls.Add(nodeUnit);
            variableView.NodeControls.Add(nodeComment);
            variableView.NodeControls.Add(nodeSection);
            variableView.NodeControls.Add(nodeOffset);
            variableView.GridLineStyle = Fenlevia.Visual.Tree.Tree.GridLineStyle.Horizontal | Fenlevia.Visual.Tree.Tree.GridLineStyle.Vertical;
            
            // The icon and name share column 0, because nodeName's col++ yields 0 before
            // incrementing. The rest follow: DataType 1, Section 2, Offset 3, Active 4, PhysMin 5,
            // PhysMax 6, Unit 7, Comment 8. Only the last five are editable.
            int col = 0;

            nodeStateIcon.DataPropertyName = "Icon";
            nodeStateIcon.ParentColumn = variableView.Columns[col];

            nodeName.DataPropertyName = "Name";
            nodeName.EditEnabled = false;
            nodeName.Trimming = StringTrimming.EllipsisCharacter;
            nodeName.DisplayHiddenContentInToolTip = true;

            nodeName.ParentColumn = variableView.Columns[col++];

            nodeDataType.DataPropertyName = "DataType";
            nodeDataType.EditEnabled = false;
            nodeDataType.ParentColumn = variableView.Columns[col++];

            nodeSection.DataPropertyName = "Section";
            nodeSection.EditEnabled = false;
            nodeSection.ParentColumn = variableView.Columns[col++];
            nodeSection.Trimming = StringTrimming.EllipsisCharacter;

            nodeOffset.DataPropertyName = "Offset";
            nodeOffset.EditEnabled = false;
            nodeOffset.ParentColumn = variableView.Columns[col++];
            nodeOffset.Trimming = StringTrimming.EllipsisCharacter;

            nodeCheckBox.DataPropertyName = "Active";
            nodeCheckBox.EditEnabled = true;
            nodeCheckBox.ParentColumn = variableView.Columns[col++];

            nodePhyMin.DataPropertyName = "PhysMin";
            nodePhyMin.EditEnabled = true;
            nodePhyMin.ParentColumn = variableView.Columns[col++];
            nodePhyMin.Trimming = StringTrimming.EllipsisCharacter;

            nodePhyMax.DataPropertyName = "PhysMax";
            nodePhyMax.EditEnabled = true;
            nodePhyMax.ParentColumn = variableView.Columns[col++];
            nodePhyMax.Trimming = StringTrimming.EllipsisCharacter;

            nodeUnit.DataPropertyName = "Unit";
            nodeUnit.EditEnabled = true;
            nodeUnit.ParentColumn = variableView.Columns[col++];
            nodeUnit.Trimming = StringTrimming.EllipsisCharacter;

            nodeComment.DataPropertyName = "Comment";
            nodeComment.EditEnabled = true;
            nodeComment.ParentColumn = variableView.Columns[col++];
            nodeComment.Trimming = StringTrimming.EllipsisCharacter;
            
            _model = LoadModel();
            variableView.Model = _model;

            // Uses the same key as the Save call in OnClosed.
            FormStateHandler.Restore(this, "Fenlevia.Mod.Plc3.InPortDlg");
        }

        /// <summary>
        /// Opens the controller named by the block's server and port params. OutPsDlg connects
        /// the same way.
        /// </summary>
        internal static Handler OpenClient(Document doc, XmlElement xmlPs)
        {
            // Server and port may name a document property, in which case the property value
            // is used. A non-numeric port makes Convert.ToInt32 throw, which ends in the
            // caller's catch.
            string server = XmlHelper.GetParam(xmlPs, "server");
            if (doc.IsPropertyAvailable(server))
            {
                server = doc.GetPropertyValue(server);
            }
            string strPort = XmlHelper.GetParam(xmlPs, "port");
            int intPort = 0;
            if (doc.IsPropertyAvailable(strPort))
            {
                intPort = Convert.ToInt32(doc.GetPropertyValue(strPort));
            }
            else
            {
                intPort = Convert.ToInt32(strPort);
            }
            Handler client = new Handler();
            client.Open(server, intPort);
            return client;
        }

        /// <summary>
        /// Marks as active only those signals whose variable the symbol manager still finds. A port
        /// without a signal list gives an empty set, and of two signals on the same variable the
        /// later one is kept.
        /// </summary>
        private InPortModel LoadModel() 
        {
            XmlElement xmlPortSigs = _port.SignalList;
            _activeSignals.Clear();

            if (xmlPortSigs == null)
                return new InPortModel(_client, _symbolManager, _activeSignals);
            foreach(object obj in xmlPortSigs.ChildNodes)
            {
                //запуск из другого PS - получаем доступ к сигналу
                XmlElement xmlSig = (XmlElement)obj;
                // A child with object ID 0 is a reference; its inner text is read as the ID of the
                // real signal, which is what gets stored.
                if (XmlHelper.GetObjectID(xmlSig) == 0u)
                    xmlSig = _doc.GetXmlObjectById(Convert.ToUInt32(xmlSig.InnerText));
                                
                string id = XmlHelper.GetParam(xmlSig, "variable");
                if (_symbolManager.Find(id) != null)
                    _activeSignals[id] = xmlSig;
                
            }
            return new InPortModel(_client, _symbolManager, _activeSignals);
        }

        #endregion
        
        #region Public methods

        private void OnOKClick(object sender, EventArgs e)
        {
            if (_model == null)
            {
                return;
            }


            //создаем список, отражающий, какие сигналы выводятся
            //список необходим для последующего удаления всех помеченных для удаления сигналов
            Dictionary<XmlElement, bool> signals = new Dictionary<XmlElement, bool>();
            // An XmlElement value is an existing signal and is kept. A string value is skipped.
            // Any other value is treated as an InPortItem and becomes a new signal.
            foreach (KeyValuePair<string, object> pair in _model.Active)
            { 
                //если сигнал отмечен для вывода - проверяем, есть ли такой сигнал или нужно создать
                XmlElement xmlSig = pair.Value as XmlElement;
                
                //такой сигнал есть - добавляем в список
                if (xmlSig != null)
                    signals.Add(xmlSig, true);
                else
                    if(!(pair.Value is string))
                {
                    // The item's name, unit, comment, data type and physical range are copied into
                    // a new signal created under the port's signal list.
                    InPortItem item = pair.Value as InPortItem;                                 
                    //создал сигнал
                    xmlSig = _doc.CreateXmlObject(_port.SignalList, "Fenlevia.Sig", "Fenlevia.Sig.Plc3");
                    XmlHelper.SetParam(xmlSig, "name", "string", item.Name);
                    XmlHelper.SetParam(xmlSig, "unit", "string", item.Unit);
                    XmlHelper.SetParam(xmlSig, "comment", "string", item.Comment);
                    // Sample rate and source number get fixed values, not values taken from the
                    // item.
                    XmlHelper.SetParamDouble(xmlSig, "samplerate", "double", 10);
                    XmlHelper.SetParamNumber(xmlSig, "valueDataType", "uint8_t", item.ValueDataType);
                    XmlHelper.SetParamDouble(xmlSig, "physMin", "double", item.Min);
                    XmlHelper.SetParamDouble(xmlSig, "physMax", "double", item.Max);
                    XmlHelper.SetParamNumber(xmlSig, "sourceNumber", "uint32_t", 0);
                    XmlHelper.SetParam(xmlSig, "variable", "string", item.ID);
                    
                    //добавление созданного сигнала в список
                    signals.Add(xmlSig, true);
                }
            }

            //удаляем сигналы, которые не были отмечены для вывода
            for(int i = 0; i < _port.SignalList.ChildNodes.Count; i++)
            {
                // Every child element whose signal was not kept or created above is removed from
                // the document; a reference is kept with the signal it names.
                XmlElement xmlSig = _port.SignalList.ChildNodes[i] as XmlElement;
                if(xmlSig != null)
                    if (!signals.ContainsKey(_doc.GetSignal(xmlSig)))
                    {
                        _doc.RemoveXmlObject(xmlSig);
                        // Stepping back makes the child that moved into slot i, once the removed
                        // one is gone from ChildNodes, still get checked.
                        i--;
                    }
            }

            _doc.Modified = true;
            // Set last: under Mono, setting it closes the dialog, and with it the client, at once.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            FormStateHandler.Save(this, "Fenlevia.Mod.Plc3.InPortDlg");
            base.OnClosed(e);
            // Closes the connection opened in the constructor, whether the dialog ended with OK or
            // Cancel.
            if (_client != null)
            {
                _client.Close();
                _client.Dispose();
                _client = null;
            }
        }
        #endregion

        private void OnApplyFilterClick(object sender, EventArgs e)
        {
            if (_model == null) 
                return;
            // String-valued entries are purged before the model changes, just as the active-only
            // and memory-type handlers do.
            UpdateActiveList();
            _model.Filter = filter.Text;
            // Clearing Model and setting it again rebinds the tree to the same model under the new
            // filter.
            variableView.Model = null;
            variableView.Model = _model;
            variableView.Refresh();
        }

        private void OnCopyNameClick(object sender, EventArgs e)
        {
            if (variableView.SelectedNode == null)
                return;
            // Only nodes tagged with an InPortItem have a name to copy; other nodes are ignored.
            InPortItem item = variableView.SelectedNode.Tag as InPortItem;
            if (item == null)
                return;
            Clipboard.SetText(item.Name);
        }
        
        private void UpdateActiveList()
        {
            // Keys are collected first because removing from a Dictionary while enumerating it
            // throws.
            List<string> noSignals = new List<string>();
            foreach (KeyValuePair<string, object> pair in _activeSignals)
            {
                if (pair.Value is string)
                    noSignals.Add(pair.Key);
            }
            foreach (string id in noSignals)
                _activeSignals.Remove(id);

        
        }

        private void OnActiveOnlyCheckedChanged(object sender, EventArgs e)
        {
            if(_model == null)
                return;
            UpdateActiveList(); 
            _model.ActiveOnly = activeOnly.Checked;
            variableView.Model = null;
            variableView.Model = _model;
            variableView.Refresh();
        }

        private void OnMemoryTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_model == null)
                return;
            UpdateActiveList(); 
            // The combo's item order maps by index onto MemoryType values, so the two must stay in
            // step.
            _model.MemoryTypeValue = (MemoryType)memoryType.SelectedIndex;
            variableView.Model = null;
            variableView.Model = _model;

            variableView.Refresh();

        }
    }
}
