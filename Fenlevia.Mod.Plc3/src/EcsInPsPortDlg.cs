using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using Fenlevia.Scheme.Sdk;
using Fenlevia.Utils;

namespace Fenlevia.Mod.Plc3
{
    /// <summary>
    /// The signals of an EtherCAT slave input port, one row a signal: its name and data type.
    /// </summary>
    public partial class EcsInPsPortDlg : Form
    {
        private Document _doc;
        private XmlElement _signalList;

        public EcsInPsPortDlg(Document doc, XmlElement signalList)
        {
            _doc = doc;
            _signalList = signalList;
            InitializeComponent();
            signalType.Items.AddRange(Enum.GetNames(typeof(SignalDataType)));
            foreach (XmlElement signalRef in signalList.ChildNodes)
            {
                XmlElement signal = _doc.GetSignal(signalRef);
                SignalDataType dataType = (SignalDataType)XmlHelper.GetParamNumber(signal, "valueDataType");
                int row = signals.Rows.Add(XmlHelper.GetParam(signal, "name"), dataType.ToString());
                signals.Rows[row].Tag = signal;
            }
        }

        /// <summary>
        /// Rows keep or create their signal objects; a row without a name is not kept, and the
        /// signals of removed rows leave the document. A row without a type gets Double.
        /// </summary>
        private void OnOKClick(object sender, EventArgs e)
        {
            signals.EndEdit();
            List<XmlElement> kept = new List<XmlElement>();
            foreach (DataGridViewRow row in signals.Rows)
            {
                string signalName = Convert.ToString(row.Cells[0].Value);
                if (row.IsNewRow || String.IsNullOrEmpty(signalName))
                    continue;
                XmlElement signal = row.Tag as XmlElement;
                if (signal == null)
                    signal = _doc.CreateXmlObject(_signalList, "Fenlevia.Sig", "Fenlevia.Sig.Plc3");
                SignalDataType dataType = row.Cells[1].Value == null ? SignalDataType.Double
                    : (SignalDataType)Enum.Parse(typeof(SignalDataType), (string)row.Cells[1].Value);
                XmlHelper.SetParam(signal, "name", "string", signalName);
                XmlHelper.SetParamNumber(signal, "valueDataType", "uint8_t", (int)dataType);
                kept.Add(signal);
            }
            for (int i = 0; i < _signalList.ChildNodes.Count; i++)
            {
                XmlElement signalRef = (XmlElement)_signalList.ChildNodes[i];
                if (!kept.Contains(_doc.GetSignal(signalRef)))
                {
                    _doc.RemoveXmlObject(signalRef);
                    // The next child moves into index i.
                    i--;
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
