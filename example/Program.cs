// Does the CAD host's part: creates the subassembly by name and calls its four methods in the host's order.
using System;
namespace Host
{
    internal static class Program
    {
        private static void Main()
        {
            System.Type type = System.Type.GetType("Subassembly.RStO12_Tafel_2_Zeile_3_1_V2019_1, RStO12_Tafel_2_Zeile_3_1_V2019_1", true);
            object subassembly = Activator.CreateInstance(type);
            foreach (System.String name in new System.String[] { "GetLogicalNames", "GetInputParameters", "GetOutputParameters", "Draw" })
            {
                type.GetMethod(name).Invoke(subassembly, null);
            }
        }
    }
}
