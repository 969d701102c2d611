/*
 * Registers five process station instances with the host, each with RuntimeEngine set to this
 * module's Type. This happens only when Licence.IsRuntimeAvailable(1) returns true; otherwise
 * construction ends with the identity fields set and no station registered.
 */
using System;
using Fenlevia.Scheme.Sdk;

namespace Fenlevia.Mod.Plc3
{
    public class Module : Fenlevia.Scheme.Sdk.Module
    {
        public Module()
        {
            Identifier = "Plc3 Module";
            Type = "Module";
            ParentType = "General";
            SupportWindows = true;
            SupportLinux = false;

            if (!Licence.IsRuntimeAvailable(1))
                return;

            ProcessStation ps = new InPS();
            // Type was set to "Module" above, so every station shares that engine name.
            ps.RuntimeEngine = Type;
            RegStation(ps);

            ps = new OutPS();
            ps.RuntimeEngine = Type;
            RegStation(ps);

            ps = new TransFuncPS();
            ps.RuntimeEngine = Type;
            RegStation(ps);

            ps = new EcsInPS();
            ps.RuntimeEngine = Type;
            RegStation(ps);

            ps = new EcsOutPS();
            ps.RuntimeEngine = Type;
            RegStation(ps);
        }
    }
}
