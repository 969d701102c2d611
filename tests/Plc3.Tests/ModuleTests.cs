/*
 * Checks the identity properties the Module reports and the type, group, name, description and
 * images a TransFuncPS gets once added to a Document.
 */
using Fenlevia.Mod.Plc3;
using Fenlevia.Scheme.Sdk;
using Fenlevia.Utils;
using Xunit;

namespace Plc3.Tests
{
    public class ModuleTests
    {
        [Fact]
        public void Module_names_itself_and_registers_no_block_while_the_licence_refuses()
        {
            var module = new Fenlevia.Mod.Plc3.Module();

            Assert.Equal("Plc3 Module", module.Identifier);
            Assert.Equal("Module", module.Type);
            Assert.Equal("General", module.ParentType);
            Assert.True(module.SupportWindows);
            Assert.False(module.SupportLinux);
            // No station is registered in this run, so the module offers no block.
            Assert.Empty(module.Stations);
        }

        [Fact]
        public void TransFunc_block_is_placed_in_the_plc3_group_with_its_own_type_and_resources()
        {
            Document doc = new Document();
            TransFuncPS ps = new TransFuncPS();
            doc.Add(ps);

            Assert.Equal("Fenlevia.Plc3.TransFunc", ps.Type);
            Assert.Equal("PLC3", ps.Group);
            Assert.Equal(Resource.TransFuncPS, XmlHelper.GetParam(ps.XmlRep, "name"));
            Assert.Equal(Resource.TransFuncDescription, ps.Description);
            Assert.NotNull(ps.Symbol);
            Assert.NotNull(ps.Icon);
        }
    }
}
