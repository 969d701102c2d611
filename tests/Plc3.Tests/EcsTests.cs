/*
 * Tests the EtherCAT slave blocks EcsInPS and EcsOutPS placed in a Document, with a fresh pair for
 * each test. Every block joins the static EcsPS.PsList when it is constructed. The tests open the
 * blocks' dialogs through Ui.Run, fill and confirm them in a callback, and then read the blocks'
 * XmlRep parameters. An EcsIn and an EcsOut on the same card and channel form a pair: they share
 * identity values, saved sizes and size errors, and they export together as one device
 * description. The port signal dialog, the properties dialog, export, saving, validation and the
 * station list each get their own test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Fenlevia.Mod.Plc3;
using Fenlevia.Scheme.Sdk;
using Fenlevia.Utils;
using Xunit;

namespace Plc3.Tests
{
    /// <summary>The EtherCAT slave blocks: EcsInPS receives, EcsOutPS transmits.</summary>
    public class EcsTests
    {
        readonly Document _doc = new Document();
        readonly EcsInPS _in = new EcsInPS();
        readonly EcsOutPS _out = new EcsOutPS();

        public EcsTests()
        {
            // PsList is static, so it still holds blocks from earlier tests. The field
            // initializers have already added _in and _out, so clearing the list and adding them
            // back leaves just this pair.
            EcsPS.PsList.Clear();
            EcsPS.PsList.Add(_in);
            EcsPS.PsList.Add(_out);
            _doc.Add(_in);
            _doc.Add(_out);
        }

        /// <summary>
        /// EcsIn's signals sit as child elements of the list on its single output port.
        /// </summary>
        XmlElement InSignals { get { return _in.OutputPorts[0].SignalList; } }

        /// <summary>EcsIn carries Bit and Int16 (3 bytes); EcsOut is fed Bit, Int16 and Int16 (5 bytes).</summary>
        void Wire()
        {
            // Saved sizes round bits up to whole bytes: Bit plus Int16 is 17 bits, giving 3 bytes,
            // and Bit plus two Int16 is 33 bits, giving 5 bytes.
            Ui.AddSignal(_doc, InSignals, "ready", SignalDataType.Bit);
            Ui.AddSignal(_doc, InSignals, "setpoint", SignalDataType.Int16);
            // EcsOut gets its signals from the connection at the end of Wire: its input port then
            // lists the source block's signals.
            InPS source = new InPS();
            _doc.Add(source);
            XmlElement sourceSignals = source.OutputPorts[0].SignalList;
            Ui.AddSignal(_doc, sourceSignals, "done", SignalDataType.Bit);
            Ui.AddSignal(_doc, sourceSignals, "actual", SignalDataType.Int16);
            Ui.AddSignal(_doc, sourceSignals, "error", SignalDataType.Int16);
            _doc.Connect(source.OutputPorts[0], _out.InputPorts[0]);
        }

        [Fact]
        public void Placing_EcsIn_gives_one_output_port_the_default_identity_and_the_export_menu()
        {
            Port port = Assert.Single(_in.OutputPorts);
            Assert.Empty(_in.InputPorts);
            // The port's first context menu item opens the signal dialog used in the dialog test.
            Assert.Equal(Resource.MenuProperty, port.ContextMenuStrip.Items[0].Text);
            Assert.Equal("EcsIn", XmlHelper.GetParam(_in.XmlRep, "name"));
            Assert.Equal(0, XmlHelper.GetParamNumber(_in.XmlRep, "card"));
            Assert.Equal(0, XmlHelper.GetParamNumber(_in.XmlRep, "channel"));
            // 3758096452 is 0xE0000044, the form in which export writes this default vendor.
            Assert.Equal(3758096452, XmlHelper.GetParamNumber(_in.XmlRep, "vendor"));
            Assert.Equal(305419896, XmlHelper.GetParamNumber(_in.XmlRep, "serial"));
            Assert.Equal(Resource.MenuExportConfig, _in.ContextMenuStrip.Items.Cast<ToolStripItem>().Last().Text);
        }

        [Fact]
        public void Placing_EcsOut_mirrors_EcsIn_with_one_input_port_on_the_left()
        {
            Port port = Assert.Single(_out.InputPorts);
            Assert.Empty(_out.OutputPorts);
            Assert.True(port.Position.X < 100);
            Assert.Equal("EcsOut", XmlHelper.GetParam(_out.XmlRep, "name"));
            Assert.Equal("Fenlevia.Plc3.PS.OutEcs", _out.Type);
        }

        [Fact]
        public void Port_dialog_adds_renames_retypes_and_removes_signals()
        {
            Port port = _in.OutputPorts[0];
            // Cleared first, so the assert after the dialog shows that the dialog itself set it.
            _doc.Modified = false;
            Ui.Run(() => _in.OnPortDoubleClick(port), dlg =>
            {
                DataGridView grid = Ui.Find<DataGridView>(dlg, "signals");
                grid.Rows.Add("speed", "Int16");
                // A row without a name is dropped. The other rows become signals in grid order,
                // with Int16 stored as valueDataType 7 and Bit as 1.
                grid.Rows.Add("", "Bit");
                grid.Rows.Add("on", "Bit");
                Ui.Click(dlg, "ok");
            });
            Assert.True(_doc.Modified);
            Assert.Equal(new[] { "speed:7", "on:1" }, InSignals.ChildNodes.Cast<XmlElement>()
                .Select(s => XmlHelper.GetParam(s, "name") + ":" + XmlHelper.GetParamNumber(s, "valueDataType")));
            // Kept so the test can check below that editing changes this element in place.
            XmlElement speed = (XmlElement)InSignals.FirstChild;

            Ui.Run(() => port.ContextMenuStrip.Items[0].PerformClick(), dlg =>
            {
                DataGridView grid = Ui.Find<DataGridView>(dlg, "signals");
                Assert.Equal("Int16", grid.Rows[0].Cells[1].Value);
                grid.Rows[0].Cells[0].Value = "velocity";
                grid.Rows[0].Cells[1].Value = "Double";
                grid.Rows.RemoveAt(1);
                Ui.Click(dlg, "ok");
            });
            // Renaming and retyping keep the same element, and removing the second row deletes the
            // on signal.
            Assert.Same(speed, InSignals.ChildNodes.Cast<XmlElement>().Single());
            Assert.Equal("velocity", XmlHelper.GetParam(speed, "name"));
            Assert.Equal((long)SignalDataType.Double, XmlHelper.GetParamNumber(speed, "valueDataType"));
        }

        [Fact]
        public void Properties_set_the_caption_and_copy_the_identity_to_the_partner_on_the_same_card_and_channel()
        {
            // This third block on card 1 does not share _in's card 0 and channel 0, while _out
            // does.
            EcsOutPS other = new EcsOutPS();
            _doc.Add(other);
            XmlHelper.SetParamNumber(other.XmlRep, "card", "uint32_t", 1);
            Ui.Run(() => Ui.ClickMenu(_in, "Properties"), dlg =>
            {
                Ui.Find<TextBox>(dlg, "name").Text = "Slave";
                Ui.Find<NumericUpDown>(dlg, "vendor").Value = 1;
                Ui.Find<NumericUpDown>(dlg, "product").Value = 2;
                Ui.Find<NumericUpDown>(dlg, "revision").Value = 3;
                // 4294967295 is the largest uint32_t, the type these parameters carry.
                Ui.Find<NumericUpDown>(dlg, "serial").Value = 4294967295;
                Ui.Click(dlg, "ok");
            });

            // OK sets the caption from the name box and copies the four identity values to _out,
            // the partner on card 0, channel 0; other keeps its default vendor.
            Assert.Equal("Slave", _in.Text);
            Assert.Equal(new long[] { 1, 2, 3, 4294967295 }, new[] { "vendor", "product", "revision", "serial" }
                .Select(p => XmlHelper.GetParamNumber(_out.XmlRep, p)));
            Assert.Equal(3758096452, XmlHelper.GetParamNumber(other.XmlRep, "vendor"));

            Ui.Run(() => Ui.ClickMenu(other, "Properties"), dlg =>
            {
                // The partner is found from the values just confirmed: moving other to card 0
                // makes _in its partner, which gets vendor 7 with the type uint32_t.
                Ui.Find<NumericUpDown>(dlg, "card").Value = 0;
                Ui.Find<NumericUpDown>(dlg, "vendor").Value = 7;
                Ui.Click(dlg, "ok");
            });
            Assert.Equal(7, XmlHelper.GetParamNumber(_in.XmlRep, "vendor"));
            Assert.Equal("uint32_t", _in.XmlRep.SelectSingleNode("param[@name='vendor']/@type").Value);
        }

        [Fact]
        public void Export_writes_the_pair_as_EtherCAT_info()
        {
            Wire();
            // A unique temporary file, which finally deletes even when an assert fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                Ui.Run(() => Ui.ClickMenu(_in, Resource.MenuExportConfig), save =>
                {
                    // Mono's save dialog: the file name box is its second plain combo box.
                    save.Controls.Cast<Control>().Where(c => c.GetType() == typeof(ComboBox)).ElementAt(1).Text = file;
                    save.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                });
                XElement device = XDocument.Load(file).Root.Element("Descriptions").Element("Devices").Element("Device");

                Assert.Equal("#xE0000044", XDocument.Load(file).Root.Element("Vendor").Element("Id").Value);
                Assert.Equal("#x1E", device.Element("Type").Attribute("ProductCode").Value);
                Assert.Equal("#x20004", device.Element("Type").Attribute("RevisionNo").Value);
                // Two mailbox sync managers of 128 bytes each come first. EcsIn's 3 bytes fill
                // Outputs, and the 5 bytes fed to EcsOut fill Inputs.
                Assert.Equal(new[] { "MBoxOut:128", "MBoxIn:128", "Outputs:3", "Inputs:5" },
                    device.Elements("Sm").Select(sm => sm.Value.Trim() + ":" + sm.Attribute("DefaultSize").Value));
                // 16-bit entries are listed ahead of Bit entries whatever order the signals were
                // added in, and subindexes count from 1 in that order. EcsIn's entries use index
                // #x2000 and EcsOut's use #x3000.
                Assert.Equal(new[] { "#x2000/1/16/setpoint/Int16", "#x2000/2/1/ready/Bit" }, Entries(device.Element("RxPdo")));
                Assert.Equal(new[] { "#x3000/1/16/actual/Int16", "#x3000/2/16/error/Int16", "#x3000/3/1/done/Bit" },
                    Entries(device.Element("TxPdo")));
            }
            finally
            {
                File.Delete(file);
            }
        }

        static string[] Entries(XElement pdo)
        {
            // Each entry becomes Index/SubIndex/BitLen/Name/DataType, the form the asserts
            // compare.
            return pdo.Elements("Entry").Select(e => string.Join("/", e.Element("Index").Value, e.Element("SubIndex").Value,
                e.Element("BitLen").Value, e.Element("Name").Value, e.Element("DataType").Value)).ToArray();
        }

        [Fact]
        public void Saving_writes_the_pair_sizes()
        {
            Wire();
            // Each block saves both sizes of the pair: inSize is EcsIn's 3 bytes and outSize is
            // EcsOut's 5, on both blocks.
            _in.OnSaveXml();
            _out.OnSaveXml();

            Assert.Equal(3, XmlHelper.GetParamNumber(_in.XmlRep, "inSize"));
            Assert.Equal(5, XmlHelper.GetParamNumber(_in.XmlRep, "outSize"));
            Assert.Equal(3, XmlHelper.GetParamNumber(_out.XmlRep, "inSize"));
            Assert.Equal(5, XmlHelper.GetParamNumber(_out.XmlRep, "outSize"));

            // A port list of references to signals owned elsewhere counts the signals they name.
            XmlElement references = _doc.CreateSignalList();
            foreach (XmlElement signal in _out.InputPorts[0].SignalList)
                references.AppendChild(_doc.Xml.CreateElement("signalRef")).InnerText = signal.GetAttribute("id");
            _out.InputPorts[0].SignalList = references;
            _in.OnSaveXml();
            Assert.Equal(5, XmlHelper.GetParamNumber(_in.XmlRep, "outSize"));

            // Moving _out to channel 1 ends the pairing, so _in finds no partner and saves outSize
            // 0.
            XmlHelper.SetParamNumber(_out.XmlRep, "channel", "uint32_t", 1);
            _in.OnSaveXml();
            Assert.Equal(0, XmlHelper.GetParamNumber(_in.XmlRep, "outSize"));
        }

        [Fact]
        public void An_Int8_signal_counts_eight_bits()
        {
            // Bit plus Int8 is 9 bits, which rounds up to 2 bytes.
            Ui.AddSignal(_doc, InSignals, "ready", SignalDataType.Bit);
            Ui.AddSignal(_doc, InSignals, "step", SignalDataType.Int8);
            _in.OnSaveXml();

            Assert.Equal(2, XmlHelper.GetParamNumber(_in.XmlRep, "inSize"));
        }

        [Fact]
        public void Validate_reports_port_errors_oversized_data_and_a_second_partner()
        {
            // Unwired and without signals, each block reports its unconnected port and a signal
            // error, formatted with its caption.
            Assert.Equal(new[] { Resource.OutPortNotCon, Resource.OutPortSigErr }.Select(m => string.Format(m, _in.Text)),
                _in.Validate().Select(v => v.Text));
            Assert.Equal(new[] { Resource.InPortNotCon, Resource.InPortSigErr }.Select(m => string.Format(m, _out.Text)),
                _out.Validate().Select(v => v.Text));

            // Once it has signals, EcsIn no longer reports the signal error; it gives
            // OutPortINotCon with argument 1 ahead of OutPortNotCon.
            for (int i = 0; i < 31; i++)
                Ui.AddSignal(_doc, InSignals, "value" + i, SignalDataType.Double);
            Assert.Equal(new[] { string.Format(Resource.OutPortINotCon, "1", _in.Text), string.Format(Resource.OutPortNotCon, _in.Text) },
                _in.Validate().Select(v => v.Text));
            // A 32nd Double goes past the size limit that 31 stayed within. Once the pair is
            // connected, the port errors go and both blocks report MaxDataSizeErr.
            Ui.AddSignal(_doc, InSignals, "one more", SignalDataType.Double);
            _doc.Connect(_in.OutputPorts[0], _out.InputPorts[0]);
            Assert.Equal(new[] { string.Format(Resource.MaxDataSizeErr, _in.Text) }, _in.Validate().Select(v => v.Text));
            Assert.Equal(new[] { string.Format(Resource.MaxDataSizeErr, _out.Text) }, _out.Validate().Select(v => v.Text));

            // A second EcsInPS on the default card and channel makes EcsOut's first error
            // ToManyInOutPs, and every entry EcsOut reports is of type Error.
            _doc.Add(new EcsInPS());
            ValidationInfo error = _out.Validate().First();
            Assert.Equal(string.Format(Resource.ToManyInOutPs, _out.Text, "CIFx0"), error.Text);
            Assert.All(_out.Validate(), v => Assert.Equal(ValidationInfo.InfoType.Error, v.Type));
        }

        [Fact]
        public void Remove_restore_and_dispose_keep_the_station_list_current()
        {
            // The blocks from the constructor are cleared first, so only ps is counted.
            EcsPS.PsList.Clear();
            EcsInPS ps = new EcsInPS();
            Assert.Same(ps, Assert.Single(EcsPS.PsList));
            ps.OnRemove();
            Assert.Empty(EcsPS.PsList);
            // Restoring twice still leaves one entry, so OnRestore adds no duplicate; Dispose then
            // removes the block as OnRemove does.
            ps.OnRestore();
            ps.OnRestore();
            Assert.Same(ps, Assert.Single(EcsPS.PsList));
            ps.Dispose();
            Assert.Empty(EcsPS.PsList);
        }
    }
}
