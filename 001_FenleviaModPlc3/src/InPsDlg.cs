using System;
using System.Windows.Forms;
using System.Xml;

using Fenlevia.Scheme.Sdk;
using Fenlevia.Utils;

namespace Fenlevia.Mod.Plc3
{
    /// <summary>
    /// Properties of a PLC3 input block: its name and the controller's server and port.
    /// </summary>
    public partial class InPsDlg : Form
    {
        private Document _doc;
        private XmlElement _xmlPS;

        public InPsDlg(Document doc, XmlElement xmlPs)
        {
            _doc = doc;
            _xmlPS = xmlPs;
            InitializeComponent();
            name.Text = XmlHelper.GetParam(xmlPs, "name");
            server.Text = XmlHelper.GetParam(xmlPs, "server");
            port.Text = XmlHelper.GetParam(xmlPs, "port");
        }

        /// <summary>
        /// Server and port may name a document property; the label shows the address that
        /// InPortDlg will then connect to.
        /// </summary>
        private void OnAddressChanged(object sender, EventArgs e)
        {
            connectsTo.Text = String.Format(Resource.ConnectsTo, Resolve(server.Text), Resolve(port.Text));
        }

        private string Resolve(string value)
        {
            return _doc.IsPropertyAvailable(value) ? _doc.GetPropertyValue(value) : value;
        }

        private void OnOKClick(object sender, EventArgs e)
        {
            XmlHelper.SetParam(_xmlPS, "name", "string", name.Text);
            XmlHelper.SetParam(_xmlPS, "server", "string", server.Text);
            XmlHelper.SetParam(_xmlPS, "port", "string", port.Text);
            _doc.Modified = true;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
