/*
 * Drives an InPS block placed in a Document through its properties and port dialogs, then checks
 * the XML params and signal elements that OK writes. The block's output port SignalList is the
 * result: each checked variable in the dialog's variableView tree becomes one signal element with
 * a "variable" param, and Signal looks signals up by that param. The constructor points the
 * block's "port" param at the shared Controller so that port dialogs can connect, and Dispose
 * closes the Controller after each test. Ui.Run opens a window through its first action and hands
 * each window that appears to the lambdas that follow.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Fenlevia.Mod.Plc3;
using Fenlevia.Scheme.Sdk;
using Fenlevia.Utils;
using Xunit;

namespace Plc3.Tests
{
    /// <summary>The PLC3 input block and its dialogs; the port dialog against the controller stand-in.</summary>
    public class InPsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own Controller,
        /// Document and InPS, and none of their state carries over.
        /// </summary>
        readonly Controller _controller = new Controller();
        readonly Document _doc = new Document();
        readonly InPS _ps = new InPS();

        public InPsTests()
        {
            // The block is added before its params are touched, because adding it is what gives it
            // its ports and its default params, as the placing test shows.
            _doc.Add(_ps);
            // Replaces the default port 5050 with the Controller's port. Tests that need a failed
            // connection overwrite it again.
            XmlHelper.SetParam(_ps.XmlRep, "port", "string", _controller.Port.ToString());
        }

        public void Dispose()
        {
            _controller.Dispose();
        }

        /// <summary>
        /// The block always has exactly one output port, so index 0 is safe here.
        /// </summary>
        Port OutPort { get { return _ps.OutputPorts[0]; } }

        /// <summary>
        /// Returns null when no signal carries the variable. SingleOrDefault throws if two signals
        /// carry the same variable, so every lookup also checks that the dialog wrote no
        /// duplicates.
        /// </summary>
        XmlElement Signal(string variable)
        {
            return OutPort.SignalList.ChildNodes.Cast<XmlElement>().SingleOrDefault(s => XmlHelper.GetParam(s, "variable") == variable);
        }

        [Fact]
        public void Placing_gives_one_output_port_with_a_properties_menu_and_the_default_address()
        {
            // A separate block is used so that its state straight after Add is checked, before any
            // port override from the constructor.
            InPS ps = new InPS();
            _doc.Add(ps);

            Port port = Assert.Single(ps.OutputPorts);
            Assert.Empty(ps.InputPorts);
            Assert.Empty(port.SignalList.ChildNodes);
            ToolStripItem item = Assert.Single(port.ContextMenuStrip.Items.Cast<ToolStripItem>());
            Assert.Equal(Resource.MenuProperty, item.Text);
            Assert.Equal("127.0.0.1", XmlHelper.GetParam(ps.XmlRep, "server"));
            Assert.Equal("5050", XmlHelper.GetParam(ps.XmlRep, "port"));
            Assert.Equal(Resource.InPS, XmlHelper.GetParam(ps.XmlRep, "name"));
        }

        [Fact]
        public void Properties_dialog_edits_name_server_and_port_and_sets_the_caption()
        {
            // OK copies the name into the block's Text and writes server and port as plain
            // strings; a non-numeric port such as "plcPort" is still stored.
            Ui.Run(() => Ui.ClickMenu(_ps, "Properties"), dlg =>
            {
                Ui.Find<TextBox>(dlg, "name").Text = "Press";
                Ui.Find<TextBox>(dlg, "server").Text = "plc.local";
                Ui.Find<TextBox>(dlg, "port").Text = "plcPort";
                Ui.Click(dlg, "ok");
            });

            Assert.Equal("Press", _ps.Text);
            Assert.Equal("plc.local", XmlHelper.GetParam(_ps.XmlRep, "server"));
            Assert.Equal("plcPort", XmlHelper.GetParam(_ps.XmlRep, "port"));

            // After Cancel, the name param keeps the value saved by the earlier OK.
            Ui.Run(() => Ui.ClickMenu(_ps, "Properties"), dlg =>
            {
                Ui.Find<TextBox>(dlg, "name").Text = "Other";
                Ui.Click(dlg, "cancel");
            });
            Assert.Equal("Press", XmlHelper.GetParam(_ps.XmlRep, "name"));
        }

        [Fact]
        public void Checked_variables_become_signals_and_show_checked_with_their_values_on_reopening()
        {
            // Each tree row's Tag is an InPortItem. The values edited on that item become the
            // signal's params when OK is pressed.
            Ui.Run(() => _ps.OnPortDoubleClick(OutPort), dlg =>
            {
                TreeView tree = Ui.Find<TreeView>(dlg, "variableView");
                TreeNode counter = Ui.Row(tree, "PLC_PRG.counter");
                counter.Checked = true;
                InPortItem item = (InPortItem)counter.Tag;
                item.Unit = "pcs";
                item.Comment = "parts";
                item.PhysMin = "0";
                item.PhysMax = "100";
                Ui.Row(tree, "GVL.speed").Checked = true;
                Ui.Click(dlg, "ok");
            });

            // Two checked rows give exactly two signal elements.
            Assert.Equal(2, OutPort.SignalList.ChildNodes.Count);
            XmlElement signal = Signal("PLC_PRG.counter");
            Assert.Equal("Fenlevia.Sig.Plc3", signal.GetAttribute("type"));
            Assert.Equal("PLC_PRG.counter", XmlHelper.GetParam(signal, "name"));
            Assert.Equal("pcs", XmlHelper.GetParam(signal, "unit"));
            Assert.Equal("parts", XmlHelper.GetParam(signal, "comment"));
            // samplerate 10 and sourceNumber 0 are written although nothing set them. physMin and
            // physMax, entered as strings, are read back as numbers.
            Assert.Equal(10, XmlHelper.GetParamDouble(signal, "samplerate"));
            // The value type follows the variable's controller type: Int32 for the counter and
            // Float for GVL.speed.
            Assert.Equal((long)SignalDataType.Int32, XmlHelper.GetParamNumber(signal, "valueDataType"));
            Assert.Equal(0, XmlHelper.GetParamDouble(signal, "physMin"));
            Assert.Equal(100, XmlHelper.GetParamDouble(signal, "physMax"));
            Assert.Equal(0, XmlHelper.GetParamNumber(signal, "sourceNumber"));
            Assert.Equal((long)SignalDataType.Float, XmlHelper.GetParamNumber(Signal("GVL.speed"), "valueDataType"));

            // On reopening, rows are checked from the existing signals and their items are
            // refilled from the signal params. Unchecking speed then removes its signal on OK.
            Ui.Run(() => _ps.OnPortDoubleClick(OutPort), dlg =>
            {
                TreeView tree = Ui.Find<TreeView>(dlg, "variableView");
                TreeNode counter = Ui.Row(tree, "PLC_PRG.counter");
                Assert.True(counter.Checked);
                Assert.Equal("pcs", ((InPortItem)counter.Tag).Unit);
                Assert.Equal("100", ((InPortItem)counter.Tag).PhysMax);
                TreeNode speed = Ui.Row(tree, "GVL.speed");
                Assert.True(speed.Checked);
                speed.Checked = false;
                Ui.Click(dlg, "ok");
            });

            // Single fails unless exactly one signal remains, and that signal is the counter's
            // with its unit kept.
            signal = OutPort.SignalList.ChildNodes.Cast<XmlElement>().Single();
            Assert.Equal("PLC_PRG.counter", XmlHelper.GetParam(signal, "variable"));
            Assert.Equal("pcs", XmlHelper.GetParam(signal, "unit"));
        }

        [Fact]
        public void A_structure_row_cannot_be_checked_and_a_nested_member_can()
        {
            Ui.Run(() => _ps.OnPortDoubleClick(OutPort), dlg =>
            {
                TreeView tree = Ui.Find<TreeView>(dlg, "variableView");
                // PLC_PRG.axis is a structure row, so setting Checked is undone and it reads false
                // straight away.
                TreeNode axis = Ui.Row(tree, "PLC_PRG.axis");
                axis.Checked = true;
                Assert.False(axis.Checked);
                TreeNode y = Ui.Row(tree, "PLC_PRG.axis.pos.y");
                // The row text is name | type | memory area with group | offset. For pos.y this is
                // LREAL, Program group 1 and offset 12, the same values SymbolTests expects.
                Assert.StartsWith("PLC_PRG.axis.pos.y | LREAL | Program (1) | 12", y.Text);
                y.Checked = true;
                Ui.Row(tree, "GVL.grid[2,3]").Checked = true;
                Ui.Click(dlg, "ok");
            });

            Assert.Equal(2, OutPort.SignalList.ChildNodes.Count);
            Assert.NotNull(Signal("PLC_PRG.axis.pos.y"));
            // An element of the INT array GVL.grid becomes an Int16 signal.
            Assert.Equal((long)SignalDataType.Int16, XmlHelper.GetParamNumber(Signal("GVL.grid[2,3]"), "valueDataType"));
        }

        [Fact]
        public void Reopening_and_OK_keep_the_shown_signals_and_so_the_OutPS_mapping()
        {
            Ui.Run(() => _ps.OnPortDoubleClick(OutPort), dlg =>
            {
                Ui.Row(Ui.Find<TreeView>(dlg, "variableView"), "PLC_PRG.axis.pos.y").Checked = true;
                Ui.Click(dlg, "ok");
            });
            // Changes are made outside the dialog before reopening: y's samplerate is raised to
            // 100, and an OutPS is connected with a map keyed by y's id.
            XmlElement y = Signal("PLC_PRG.axis.pos.y");
            XmlHelper.SetParamDouble(y, "samplerate", "double", 100);
            OutPS outPs = new OutPS();
            _doc.Add(outPs);
            _doc.Connect(OutPort, outPs.InputPorts[0]);
            XmlHelper.SetParam(outPs.XmlRep, "signalTypeMap", "string", y.GetAttribute("id") + "/GVL.speed/3");
            // This signal lives outside the port and reaches the port only through a signalRef
            // holding its id. The dialog must still show GVL.speed as checked.
            XmlElement elsewhere = Ui.AddSignal(_doc, _doc.Xml.DocumentElement, "speed", SignalDataType.Float);
            XmlHelper.SetParam(elsewhere, "variable", "string", "GVL.speed");
            XmlElement reference = _doc.Xml.CreateElement("signalRef");
            reference.InnerText = elsewhere.GetAttribute("id");
            OutPort.SignalList.AppendChild(reference);

            Ui.Run(() => _ps.OnPortDoubleClick(OutPort), dlg =>
            {
                Assert.True(Ui.Row(Ui.Find<TreeView>(dlg, "variableView"), "PLC_PRG.axis.pos.y").Checked);
                Assert.True(Ui.Row(Ui.Find<TreeView>(dlg, "variableView"), "GVL.speed").Checked);
                Ui.Click(dlg, "ok");
            });

            // OK with nothing changed keeps both the reference element and the very same y
            // element, so y's id and its samplerate of 100 survive and the OutPS map keyed by that
            // id still validates.
            Assert.Same(reference, OutPort.SignalList.LastChild);
            Assert.Same(y, Signal("PLC_PRG.axis.pos.y"));
            Assert.Equal(100, XmlHelper.GetParamDouble(y, "samplerate"));
            outPs.UpdateSignalList();
            Assert.Empty(outPs.Validate());
        }

        [Fact]
        public void An_edited_row_keeps_its_values_after_Apply()
        {
            Ui.Run(() => _ps.OnPortDoubleClick(OutPort), dlg =>
            {
                TreeView tree = Ui.Find<TreeView>(dlg, "variableView");
                TreeNode counter = Ui.Row(tree, "PLC_PRG.counter");
                counter.Checked = true;
                ((InPortItem)counter.Tag).Unit = "pcs";
                ((InPortItem)counter.Tag).PhysMax = "100";
                // applyFilter rebuilds the tree, so the row is fetched again. The earlier edits
                // show on the new item, and an edit made after the rebuild also reaches the
                // signal.
                Ui.Click(dlg, "applyFilter");
                InPortItem item = (InPortItem)Ui.Row(tree, "PLC_PRG.counter").Tag;
                Assert.Equal("pcs", item.Unit);
                item.Comment = "parts";
                Ui.Click(dlg, "ok");
            });

            Assert.Equal("pcs", XmlHelper.GetParam(Signal("PLC_PRG.counter"), "unit"));
            Assert.Equal(100, XmlHelper.GetParamDouble(Signal("PLC_PRG.counter"), "physMax"));
            Assert.Equal("parts", XmlHelper.GetParam(Signal("PLC_PRG.counter"), "comment"));
        }

        [Fact]
        public void The_memory_area_keeps_the_parents_of_a_checked_member()
        {
            // With activeOnly and the Program area selected, the only top row is PLC_PRG.axis, yet
            // pos.y can still be found below it. The parents of a checked member are kept.
            Ui.Run(() => _ps.OnPortDoubleClick(OutPort), dlg =>
            {
                TreeView tree = Ui.Find<TreeView>(dlg, "variableView");
                Ui.Row(tree, "PLC_PRG.axis.pos.y").Checked = true;
                Ui.Find<CheckBox>(dlg, "activeOnly").Checked = true;
                Ui.Find<ComboBox>(dlg, "memoryType").SelectedIndex = (int)MemoryType.Program;
                Assert.Equal(new[] { "PLC_PRG.axis" }, Ui.TopRows(tree));
                Assert.NotNull(Ui.Row(tree, "PLC_PRG.axis.pos.y"));
            });
        }

        [Fact]
        public void Active_only_reaches_a_checked_element_of_a_2D_array()
        {
            // The check must survive the activeOnly rebuild down to an element two index levels
            // below GVL.grid.
            Ui.Run(() => _ps.OnPortDoubleClick(OutPort), dlg =>
            {
                TreeView tree = Ui.Find<TreeView>(dlg, "variableView");
                Ui.Row(tree, "GVL.grid[2,3]").Checked = true;
                Ui.Find<CheckBox>(dlg, "activeOnly").Checked = true;
                Assert.True(Ui.Row(tree, "GVL.grid[2,3]").Checked);
            });
        }

        [Fact]
        public void Filter_active_only_memory_area_and_copy_name_find_variables()
        {
            // A signal added beforehand makes PLC_PRG.counter active without opening the dialog.
            XmlElement active = Ui.AddSignal(_doc, OutPort.SignalList, "PLC_PRG.counter", SignalDataType.Int32);
            XmlHelper.SetParam(active, "variable", "string", "PLC_PRG.counter");
            Ui.Run(() => _ps.OnPortDoubleClick(OutPort), dlg =>
            {
                TreeView tree = Ui.Find<TreeView>(dlg, "variableView");
                Ui.Find<TextBox>(dlg, "filter").Text = "axis";
                Ui.Click(dlg, "applyFilter");
                // The active counter row is listed with the matching axis row even though its name
                // does not contain "axis".
                Assert.Equal(new[] { "PLC_PRG.counter", "PLC_PRG.axis" }, Ui.TopRows(tree));
                Ui.Find<TextBox>(dlg, "filter").Text = "";
                Ui.Click(dlg, "applyFilter");

                Ui.Find<CheckBox>(dlg, "activeOnly").Checked = true;
                Assert.Equal(new[] { "PLC_PRG.counter" }, Ui.TopRows(tree));
                Ui.Find<CheckBox>(dlg, "activeOnly").Checked = false;

                ComboBox memoryType = Ui.Find<ComboBox>(dlg, "memoryType");
                // Each memory area lists only its own top rows, in the order the controller
                // returns them.
                memoryType.SelectedIndex = (int)MemoryType.GlobalPersistent;
                Assert.Equal(new[] { "GVL_PERS.total", "GVL_PERS.count" }, Ui.TopRows(tree));
                memoryType.SelectedIndex = (int)MemoryType.GlobalConstant;
                Assert.Equal(new[] { "GVL.maxSpeed" }, Ui.TopRows(tree));
                memoryType.SelectedIndex = (int)MemoryType.Global;
                Assert.Equal(new[] { "GVL.grid", "GVL.points", "GVL.running", "GVL.speed", "GVL.recipe", "GVL.drives" }, Ui.TopRows(tree));
                memoryType.SelectedIndex = (int)MemoryType.Program;
                Assert.Equal(6, Ui.TopRows(tree).Count);

                // The first item of the tree's context menu copies the selected row's full path to
                // the clipboard.
                tree.SelectedNode = Ui.Row(tree, "PLC_PRG.timer.PT");
                tree.ContextMenuStrip.Items[0].PerformClick();
                Assert.Equal("PLC_PRG.timer.PT", Clipboard.GetText());
            });
        }

        [Fact]
        public void A_wrong_port_shows_the_connection_error_and_OK_then_does_nothing()
        {
            // A port text that cannot connect makes the dialog show the ErrorConnect message box
            // first. OK then leaves the dialog open and writes no signal.
            XmlHelper.SetParam(_ps.XmlRep, "port", "string", "no port");
            Ui.Run(() => _ps.OnPortDoubleClick(OutPort),
                box => Assert.Equal(Resource.ErrorConnect, Ui.MessageText(box)),
                dlg =>
                {
                    Ui.Click(dlg, "ok");
                    Assert.True(dlg.Visible);
                });
            Assert.Empty(OutPort.SignalList.ChildNodes);
        }

        [Fact]
        public void Validate_warns_of_unconnected_ports_and_ports_without_signals()
        {
            // With no signal, Validate gives "not connected" and then "no signals". With one
            // signal it gives OutPortINotCon for port "1" and then "not connected". Once the port
            // is connected to an OutPS, it gives nothing.
            Assert.Equal(new[] { string.Format(Resource.OutPortNotCon, _ps.Text), string.Format(Resource.OutPortSigErr, _ps.Text) },
                _ps.Validate().Select(v => v.Text));

            Ui.AddSignal(_doc, OutPort.SignalList, "s", SignalDataType.Bit);
            Assert.Equal(new[] { string.Format(Resource.OutPortINotCon, "1", _ps.Text), string.Format(Resource.OutPortNotCon, _ps.Text) },
                _ps.Validate().Select(v => v.Text));

            OutPS outPs = new OutPS();
            _doc.Add(outPs);
            _doc.Connect(OutPort, outPs.InputPorts[0]);
            Assert.Empty(_ps.Validate());
        }

        [Fact]
        public void Reloading_from_a_saved_scheme_rebuilds_the_port_menus()
        {
            Document loaded = new Document();
            InPS ps = new InPS();
            // The XML is deep-cloned so loading cannot change _ps. Loading must rebuild the port
            // and its single menu item, whose Tag is that port, and keep the saved port param.
            loaded.Load(ps, (XmlElement)_ps.XmlRep.CloneNode(true));

            Port port = Assert.Single(ps.OutputPorts);
            ToolStripItem item = Assert.Single(port.ContextMenuStrip.Items.Cast<ToolStripItem>());
            Assert.Equal(Resource.MenuProperty, item.Text);
            Assert.Same(port, item.Tag);
            Assert.Equal(_controller.Port.ToString(), XmlHelper.GetParam(ps.XmlRep, "port"));
        }
    }
}
