// Stands in for the template that the CAD host ships beside its executable.
namespace Autodesk.SubassemblyComposer.CivilRuntime
{
    public class %SubassemblyClassName_Proxy%
    {
        public void Draw()
        {
            System.Console.WriteLine("Draw %SubassemblyClassName_Proxy% %XamlFileName_Proxy%.xaml %Version_Proxy%");
        }

        public void GetLogicalNames()
        {
            System.Console.WriteLine("GetLogicalNames %SubassemblyClassName_Proxy% %XamlFileName_Proxy%.xaml %Version_Proxy%");
        }

        public void GetInputParameters()
        {
            System.Console.WriteLine("GetInputParameters %SubassemblyClassName_Proxy% %XamlFileName_Proxy%.xaml %Version_Proxy%");
        }

        public void GetOutputParameters()
        {
            System.Console.WriteLine("GetOutputParameters %SubassemblyClassName_Proxy% %XamlFileName_Proxy%.xaml %Version_Proxy%");
        }
    }
}
