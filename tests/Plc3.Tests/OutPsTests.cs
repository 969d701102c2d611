/*
 * Drives an OutPS that is fed by a source InPS whose port carries two signals, count (Int32) and
 * speed (Float). The OutPS is pointed at the Controller's port. Assignments are stored as repeated
 * "signalTypeMap" param elements of the form "signalId/variable/number". SignalTypeMaps reads them
 * in document order, and AddSignalTypeMap appends one directly so that several can sit side by
 * side. Assign selects a tree row, picks a signal by combo index and presses assign. Tests compare
 * the maps before and after the properties dialog, UpdateSignalList and Validate.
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
    /// <summary>The PLC3 output block, fed by an input block's port; its dialog against the controller stand-in.</summary>
    public class OutPsTests : IDisposable
    {
        readonly Controller _controller = new Controller();
        readonly Document _doc = new Document();
        readonly OutPS _ps = new OutPS();
        /// <summary>
        /// Kept so that tests can build the expected map strings from the signals' id attributes.
        /// </summary>
        readonly XmlElement _count;
        readonly XmlElement _speed;

        public OutPsTests()
        {
            InPS source = new InPS();
            _doc.Add(source);
            _count = Ui.AddSignal(_doc, source.OutputPorts[0].SignalList, "count", SignalDataType.Int32);
            _speed = Ui.AddSignal(_doc, source.OutputPorts[0].SignalList, "speed", SignalDataType.Float);
            _doc.Add(_ps);
            _doc.Connect(source.OutputPorts[0], _ps.InputPorts[0]);
            XmlHelper.SetParam(_ps.XmlRep, "port", "string", _controller.Port.ToString());
        }

        public void Dispose()
        {
            _controller.Dispose();
        }

        string[] SignalTypeMaps()
        {
            return _ps.XmlRep.ChildNodes.Cast<XmlElement>().Where(e => e.GetAttribute("name") == "signalTypeMap")
                .Select(e => e.InnerText).ToArray();
        }

        void AddSignalTypeMap(string text)
        {
            XmlElement param = _doc.Xml.CreateElement("param");
            param.SetAttribute("name", "signalTypeMap");
            param.InnerText = text;
            _ps.XmlRep.AppendChild(param);
        }

        static void Assign(Form dlg, string variable, int signal)
        {
            TreeView tree = Ui.Find<TreeView>(dlg, "variableView");
            tree.SelectedNode = Ui.Row(tree, variable);
            // Index 0 is count and index 1 is speed, following the source port's signal order, as
            // the SignalName asserts confirm.
            Ui.Find<ComboBox>(dlg, "signal").SelectedIndex = signal;
            Ui.Click(dlg, "assign");
        }

        [Fact]
        public void Placing_gives_the_default_address_and_one_input_port_on_the_left()
        {
            OutPS ps = new OutPS();
            _doc.Add(ps);

            Assert.Equal("127.0.0.1", XmlHelper.GetParam(ps.XmlRep, "server"));
            Assert.Equal("5050", XmlHelper.GetParam(ps.XmlRep, "port"));
            Port port = Assert.Single(ps.InputPorts);
            Assert.Empty(ps.OutputPorts);
            // An X below 100 places the input port on the block's left side.
            Assert.True(port.Position.X < 100);
        }

        [Fact]
        public void Properties_assign_signals_to_primitive_variables_and_write_one_signalTypeMap_each()
        {
            // A map for signal id 999, which no input port carries. It is gone after OK.
            AddSignalTypeMap("999/GVL.running/1");
            Ui.Run(() => Ui.ClickMenu(_ps, "Properties"), dlg =>
            {
                Assign(dlg, "PLC_PRG.counter", 0);
                Assign(dlg, "GVL.points[2].b", 1);
                // Assigning a signal to a structure row has no effect: no map for PLC_PRG.axis
                // appears.
                Assign(dlg, "PLC_PRG.axis", 1);
                Assert.Equal("count", ((OutItem)Ui.Row(Ui.Find<TreeView>(dlg, "variableView"), "PLC_PRG.counter").Tag).SignalName);
                Ui.Find<TextBox>(dlg, "name").Text = "Drive";
                Ui.Click(dlg, "ok");
            });

            Assert.Equal("Drive", _ps.Text);
            // There is one map per assignment to a primitive variable. The last field is 9 for the
            // DINT counter and 3 for the REAL member.
            Assert.Equal(new[] { _count.GetAttribute("id") + "/PLC_PRG.counter/9", _speed.GetAttribute("id") + "/GVL.points[2].b/3" },
                SignalTypeMaps());

            Ui.Run(() => Ui.ClickMenu(_ps, "Properties"), dlg =>
            {
                TreeView tree = Ui.Find<TreeView>(dlg, "variableView");
                Assert.Equal("speed", ((OutItem)Ui.Row(tree, "GVL.points[2].b").Tag).SignalName);
                tree.SelectedNode = Ui.Row(tree, "PLC_PRG.counter");
                // clear removes the counter's assignment. Reassigning points[2].b to count
                // replaces speed's map, so a single map remains.
                Ui.Click(dlg, "clear");
                Assign(dlg, "GVL.points[2].b", 0);
                Ui.Click(dlg, "ok");
            });

            Assert.Equal(new[] { _count.GetAttribute("id") + "/GVL.points[2].b/3" }, SignalTypeMaps());
        }

        [Fact]
        public void Filter_assigned_only_and_memory_area_choose_the_rows()
        {
            AddSignalTypeMap(_count.GetAttribute("id") + "/GVL.recipe.id/9");
            AddSignalTypeMap(_speed.GetAttribute("id") + "/GVL.grid[2,3]/7");
            Ui.Run(() => Ui.ClickMenu(_ps, "Properties"), dlg =>
            {
                TreeView tree = Ui.Find<TreeView>(dlg, "variableView");
                // The filter ignores case, so "GVL.SPEED" matches GVL.speed. The rows grid and
                // recipe, which hold assigned members, stay listed beside the match.
                Ui.Find<TextBox>(dlg, "filter").Text = "GVL.SPEED";
                Ui.Click(dlg, "applyFilter");
                Assert.Equal(new[] { "GVL.grid", "GVL.speed", "GVL.recipe" }, Ui.TopRows(tree));
                // assignedOnly drops GVL.speed and keeps the parents of assigned members.
                Ui.Find<CheckBox>(dlg, "assignedOnly").Checked = true;
                Assert.Equal(new[] { "GVL.grid", "GVL.recipe" }, Ui.TopRows(tree));
                Assert.Equal("count", ((OutItem)Ui.Row(tree, "GVL.recipe.id").Tag).SignalName);
                Assert.Equal("speed", ((OutItem)Ui.Row(tree, "GVL.grid[2,3]").Tag).SignalName);
                Ui.Find<CheckBox>(dlg, "assignedOnly").Checked = false;
                Ui.Find<TextBox>(dlg, "filter").Text = "";
                Ui.Click(dlg, "applyFilter");
                Ui.Find<ComboBox>(dlg, "memoryType").SelectedIndex = (int)MemoryType.GlobalPersistent;
                Assert.Equal(new[] { "GVL_PERS.total", "GVL_PERS.count" }, Ui.TopRows(tree));
            });
        }

        [Fact]
        public void A_map_of_a_variable_the_controller_lacks_is_left_out()
        {
            AddSignalTypeMap(_count.GetAttribute("id") + "/PLC_PRG.counter/9");
            // GVL.gone is not in the controller's table, so OK drops its map and keeps the
            // counter's map.
            AddSignalTypeMap(_speed.GetAttribute("id") + "/GVL.gone/3");
            Ui.Run(() => Ui.ClickMenu(_ps, "Properties"), dlg =>
            {
                Ui.Find<TextBox>(dlg, "name").Text = "Drive";
                Ui.Click(dlg, "ok");
            });

            Assert.Equal("Drive", _ps.Text);
            Assert.Equal(new[] { _count.GetAttribute("id") + "/PLC_PRG.counter/9" }, SignalTypeMaps());
        }

        [Fact]
        public void After_a_connection_error_OK_saves_the_new_address_and_keeps_the_maps()
        {
            AddSignalTypeMap(_count.GetAttribute("id") + "/PLC_PRG.counter/9");
            // Port "1" makes the first connection fail. Typing the right port and pressing OK
            // saves it without losing the existing map, and reopening shows that assignment in the
            // tree.
            XmlHelper.SetParam(_ps.XmlRep, "port", "string", "1");
            Ui.Run(() => Ui.ClickMenu(_ps, "Properties"),
                box => Assert.Equal(Resource.ErrorConnect, Ui.MessageText(box)),
                dlg =>
                {
                    Ui.Find<TextBox>(dlg, "port").Text = _controller.Port.ToString();
                    Ui.Click(dlg, "ok");
                });
            Assert.Equal(_controller.Port.ToString(), XmlHelper.GetParam(_ps.XmlRep, "port"));
            Assert.Equal(new[] { _count.GetAttribute("id") + "/PLC_PRG.counter/9" }, SignalTypeMaps());

            Ui.Run(() => Ui.ClickMenu(_ps, "Properties"), dlg =>
                Assert.Equal("count", ((OutItem)Ui.Row(Ui.Find<TreeView>(dlg, "variableView"), "PLC_PRG.counter").Tag).SignalName));
        }

        [Fact]
        public void UpdateSignalList_drops_the_maps_of_signals_no_input_port_carries()
        {
            AddSignalTypeMap(_count.GetAttribute("id") + "/PLC_PRG.counter/9");
            AddSignalTypeMap("999/GVL.running/1");
            AddSignalTypeMap(_speed.GetAttribute("id") + "/GVL.speed/3");

            // Only maps whose signal id is carried by a connected input port are kept, and their
            // order is preserved; the map for id 999 is dropped.
            _ps.UpdateSignalList();

            Assert.Equal(new[] { _count.GetAttribute("id") + "/PLC_PRG.counter/9", _speed.GetAttribute("id") + "/GVL.speed/3" },
                SignalTypeMaps());
        }

        [Fact]
        public void Validate_warns_while_no_signal_is_mapped()
        {
            // There is a single warning while no map exists, and any one map clears it.
            ValidationInfo warning = Assert.Single(_ps.Validate());
            Assert.Equal(string.Format(Resource.PSSigMap, _ps.Text), warning.Text);
            Assert.Equal(ValidationInfo.InfoType.Warning, warning.Type);

            AddSignalTypeMap(_count.GetAttribute("id") + "/PLC_PRG.counter/9");
            Assert.Empty(_ps.Validate());
        }
    }
}
