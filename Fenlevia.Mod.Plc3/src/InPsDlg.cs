/*
 * A properties dialog that edits three parameters of one block's XML element: the name, the server
 * and the port. The constructor copies them from the element into text boxes. OK writes all three
 * back as string parameters, sets the document's Modified flag and closes with DialogResult.OK.
 * Cancel closes through its DialogResult without writing anything.
 */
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
            // InitializeComponent creates the text boxes, so it has to run before the three lines
            // below fill them.
            InitializeComponent();
            name.Text = XmlHelper.GetParam(xmlPs, "name");
            server.Text = XmlHelper.GetParam(xmlPs, "server");
            port.Text = XmlHelper.GetParam(xmlPs, "port");
        }

        private void OnOKClick(object sender, EventArgs e)
        {
            XmlHelper.SetParam(_xmlPS, "name", "string", name.Text);
            XmlHelper.SetParam(_xmlPS, "server", "string", server.Text);
            XmlHelper.SetParam(_xmlPS, "port", "string", port.Text);
            // Modified is set only on this path, so a cancelled dialog leaves both the element and
            // the document flag untouched.
            _doc.Modified = true;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
