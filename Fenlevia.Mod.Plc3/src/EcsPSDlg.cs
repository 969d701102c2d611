using System;
using System.Windows.Forms;
using System.Xml;

using Fenlevia.Utils;

namespace Fenlevia.Mod.Plc3
{
    /// <summary>
    /// Properties of an EtherCAT slave block: its name, card and channel, and the slave identity.
    /// </summary>
    public partial class EcsPSDlg : Form
    {
        private XmlElement _xmlPS;
        private NumericUpDown[] _numbers;
        /// <summary>
        /// The params behind the numeric fields, in the order of _numbers.
        /// </summary>
        private static readonly string[] NumberParams = { "card", "channel", "vendor", "product", "revision", "serial" };

        public EcsPSDlg(XmlElement xmlPs)
        {
            _xmlPS = xmlPs;
            InitializeComponent();
            _numbers = new NumericUpDown[] { card, channel, vendor, product, revision, serial };
            name.Text = XmlHelper.GetParam(xmlPs, "name");
            for (int i = 0; i < _numbers.Length; i++)
            {
                _numbers[i].Maximum = UInt32.MaxValue;
                _numbers[i].Value = XmlHelper.GetParamNumber(xmlPs, NumberParams[i]);
            }
        }

        /// <summary>
        /// The numbers are written as "uint32_t" params, as EcsPS.OnDefaultInit writes them.
        /// </summary>
        private void OnOKClick(object sender, EventArgs e)
        {
            XmlHelper.SetParam(_xmlPS, "name", "string", name.Text);
            for (int i = 0; i < _numbers.Length; i++)
            {
                XmlHelper.SetParamNumber(_xmlPS, NumberParams[i], "uint32_t", (long)_numbers[i].Value);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
