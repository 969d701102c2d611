/*
 * Builds the PLC3 module directly and prints its identity and platform flags to the console. It
 * then lists each registered block's type, text, RuntimeModule and RuntimeEngine. When no block is
 * registered, it first prints a line about the runtime licence.
 */
using System;
using Fenlevia.Scheme.Sdk;

namespace Plc3.Start
{
    /// <summary>
    /// Loads the PLC3 module as the editor does and prints what it offers.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Inside this namespace, with Fenlevia.Scheme.Sdk imported, the short name Module
            // means the SDK type, so the PLC3 class is written out in full.
            Module module = new Fenlevia.Mod.Plc3.Module();
            Console.WriteLine("Module {0}: type {1}, parent {2}, Windows {3}, Linux {4}",
                module.Identifier, module.Type, module.ParentType, module.SupportWindows, module.SupportLinux);
            // An empty Stations list is reported as a missing licence, and the loop below then
            // prints nothing.
            if (module.Stations.Count == 0)
            {
                Console.WriteLine("No block is registered: the runtime licence 1 is not available.");
            }
            foreach (ProcessStation station in module.Stations)
            {
                Console.WriteLine("Block {0}: {1}, RuntimeModule {2}, RuntimeEngine {3}",
                    station.Type, station.Text, station.RuntimeModule, station.RuntimeEngine);
            }
        }
    }
}
