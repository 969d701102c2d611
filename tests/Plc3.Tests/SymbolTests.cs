using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenlevia.Mod.Plc3;
using Plc3.Ga.Client;
using Xunit;

namespace Plc3.Tests
{
    /// <summary>The symbol tree over the controller stand-in's sample table.</summary>
    public class SymbolTests : IDisposable
    {
        readonly Controller _controller = new Controller();
        readonly Handler _client;
        readonly SymbolManager _symbols;
        readonly Dictionary<string, VariableInfo> _walk = new Dictionary<string, VariableInfo>();

        public SymbolTests()
        {
            // A UDT whose type is an array: its only child is the array type.
            File.AppendAllText(_controller.TableFile, "0 GVL.table UDT 12 112 base=0x7FFFFFFF access=8\n1 - ARRAY 12 0 dims=1..3\n2 - DINT 4 0\n");
            // The table rows are written before the client and SymbolManager are created, so the
            // symbols include GVL.table.
            _client = new Handler("127.0.0.1", _controller.Port);
            _symbols = new SymbolManager(_client);
            foreach (VariableInfo top in _symbols)
                Walk(top);
        }

        /// <summary>Walks the tree as InPortModel and OutModel do.</summary>
        void Walk(VariableInfo symbol)
        {
            // Dictionary.Add throws on a repeated name, so building the walk also proves that the
            // full paths are unique.
            _walk.Add(symbol.Name, symbol);
            for (VariableInfo child = symbol.FirstSubSymbol; child != null; child = child.NextSymbol)
                Walk(child);
        }

        public void Dispose()
        {
            _client.Dispose();
            _controller.Dispose();
        }

        /// <summary>
        /// Offsets follow from element size. GVL.grid has 3×4 INT elements, 24 bytes in all.
        /// grid[1] starts at 1×4×2 = 8, and grid[1,2] at 8 + (2−1)×2 = 10. vec[5] is at 40 + 4×2 =
        /// 48, and GVL.table[3] is at 112 + 2×4 = 120.
        /// </summary>
        [Theory]
        [InlineData("PLC_PRG.axis", "STRUCT", DataTypeId.ADST_BIGTYPE, 24, 1, 4)]
        [InlineData("PLC_PRG.axis.pos", "STRUCT", DataTypeId.ADST_BIGTYPE, 16, 1, 4)]
        [InlineData("PLC_PRG.axis.pos.y", "LREAL", DataTypeId.ADST_REAL64, 8, 1, 12)]
        [InlineData("PLC_PRG.timer", "FB", DataTypeId.ADST_BIGTYPE, 12, 1, 28)]
        [InlineData("PLC_PRG.timer.PT", "DINT", DataTypeId.ADST_INT32, 4, 1, 32)]
        [InlineData("PLC_PRG.vec", "ARRAY[1..5] OF ADST_INT16", DataTypeId.ADST_INT16, 10, 1, 40)]
        [InlineData("PLC_PRG.vec[5]", "INT", DataTypeId.ADST_INT16, 2, 1, 48)]
        [InlineData("PLC_PRG.mode", "ENUM", DataTypeId.ADST_INT32, 4, 1, 52)]
        [InlineData("GVL.grid", "ARRAY[0..2,1..4] OF ADST_INT16", DataTypeId.ADST_INT16, 24, int.MaxValue, 0)]
        [InlineData("GVL.grid[1]", "ARRAY[0..2,1..4] OF ADST_INT16", DataTypeId.ADST_INT16, 8, int.MaxValue, 8)]
        [InlineData("GVL.grid[1,2]", "INT", DataTypeId.ADST_INT16, 2, int.MaxValue, 10)]
        [InlineData("GVL.points[2]", "STRUCT", DataTypeId.ADST_BIGTYPE, 8, int.MaxValue, 32)]
        [InlineData("GVL.points[3].b", "REAL", DataTypeId.ADST_REAL32, 4, int.MaxValue, 44)]
        [InlineData("GVL.maxSpeed", "LREAL", DataTypeId.ADST_REAL64, 8, int.MaxValue, 56)]
        [InlineData("GVL.recipe.steps[3]", "INT", DataTypeId.ADST_INT16, 2, int.MaxValue, 72)]
        [InlineData("GVL.drives[2].cmd", "DINT", DataTypeId.ADST_INT32, 4, int.MaxValue, 104)]
        [InlineData("GVL.table", "ARRAY[1..3] OF ADST_INT32", DataTypeId.ADST_INT32, 12, int.MaxValue, 112)]
        [InlineData("GVL.table[3]", "DINT", DataTypeId.ADST_INT32, 4, int.MaxValue, 120)]
        public void Walk_gives_names_types_sizes_and_offsets(string name, string type, DataTypeId datatype, int size, int group, int offset)
        {
            VariableInfo symbol = _walk[name];

            Assert.Equal(type, symbol.Type);
            Assert.Equal(datatype, symbol.Datatype);
            Assert.Equal(size, symbol.Size);
            Assert.Equal(group, symbol.IndexGroup);
            Assert.Equal(offset, symbol.IndexOffset);
        }

        [Fact]
        public void Walk_reaches_every_level_and_stops_at_leaves_and_enums()
        {
            Assert.Equal(new[] { "PLC_PRG.axis.pos", "PLC_PRG.axis.vel", "PLC_PRG.axis.enabled" },
                _walk["PLC_PRG.axis"].SubSymbols.Cast<VariableInfo>().Select(s => s.Name));
            // vec[1..5] gives 5 entries. grid gives 3 row entries plus 3×4 element entries. points
            // gives three entries for each of its three elements.
            Assert.Equal(5, _walk.Keys.Count(n => n.StartsWith("PLC_PRG.vec[")));
            Assert.Equal(3 + 12, _walk.Keys.Count(n => n.StartsWith("GVL.grid[")));
            Assert.Equal(3 * 3, _walk.Keys.Count(n => n.StartsWith("GVL.points[")));
            // Enums and array elements of a primitive type have no children, so the walk stops
            // there.
            Assert.Null(_walk["PLC_PRG.mode"].FirstSubSymbol);
            Assert.Null(_walk["GVL.grid[0,1]"].FirstSubSymbol);
            Assert.True(_walk["GVL.maxSpeed"].IsGlobalConstant);
        }

        /// <summary>At(i), which the enumerator and CopyTo use, gives the walk's i-th child; CopyTo of the top level gives symbols too.</summary>
        [Fact]
        public void SubSymbols_give_the_same_children_as_the_walk()
        {
            foreach (VariableInfo symbol in _walk.Values)
            {
                List<VariableInfo> walked = new List<VariableInfo>();
                for (VariableInfo child = symbol.FirstSubSymbol; child != null; child = child.NextSymbol)
                    walked.Add(child);
                // Each symbol's SubSymbols must enumerate, and CopyTo must copy, the same children
                // in the same order as the FirstSubSymbol chain.
                SymbolManager subSymbols = symbol.SubSymbols;
                VariableInfo[] copied = new VariableInfo[subSymbols.Count];
                subSymbols.CopyTo(copied, 0);

                Assert.Equal(walked.Select(s => s.Name + "@" + s.IndexOffset + "/" + s.Size),
                    subSymbols.Cast<VariableInfo>().Select(s => s.Name + "@" + s.IndexOffset + "/" + s.Size));
                Assert.Equal(walked.Select(s => s.Name), copied.Select(s => s.Name));
            }
            VariableInfo[] top = new VariableInfo[_symbols.Count];
            _symbols.CopyTo(top, 0);
            Assert.Equal(_symbols.Cast<VariableInfo>().Select(s => s.Name), top.Select(s => s.Name));
        }

        [Fact]
        public void Find_resolves_deep_indexed_repeated_and_other_case_paths()
        {
            // The repeated lookup must give the same offset a second time. Find ignores case and
            // returns null for a missing member, an index outside grid's 0..2 range, or a path
            // without a dot.
            Assert.Equal(4, _symbols.Find("PLC_PRG.axis.pos.x").IndexOffset);
            Assert.Equal(10, _symbols.Find("GVL.grid[1,2]").IndexOffset);
            Assert.Equal("GVL.points[3].b", _symbols.Find("GVL.points[3].b").Name);
            Assert.Equal(4, _symbols.Find("PLC_PRG.axis.pos.x").IndexOffset);
            Assert.Equal(12, _symbols.Find("PLC_PRG.axis.pos.y").IndexOffset);
            Assert.Equal("PLC_PRG.axis.pos.x", _symbols.Find("plc_prg.AXIS.Pos.X").Name);
            Assert.Null(_symbols.Find("PLC_PRG.axis.pos.z"));
            Assert.Null(_symbols.Find("GVL.grid[7,1]"));
            Assert.Null(_symbols.Find("nodot"));
        }
    }
}
