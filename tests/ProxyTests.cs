/*
 * Runs the host under mono in a fresh temporary folder, then checks its printed lines, exit code
 * and the proxy DLL left there. NewFolder copies the host, the subassembly DLL and the template
 * into the folder, and Run starts the process and returns its standard output followed by its
 * standard error. The tests check that a first run builds the proxy and that a rebuilt proxy
 * appears only when the template's write time is later than the proxy's. They also check that a
 * deleted template leaves the proxy in use, and that a template that fails to compile yields
 * compiler errors, a nonzero exit and no proxy.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;
namespace Subassembly.Tests
{
    public class ProxyTests
    {
        private const System.String Proxy = "b04fec6fa7924e2dacbaa9ee4b8a1af6_Proxy.dll";
        private const System.String Tail = " RStO12_Tafel_2_Zeile_3_1_V2019_1 b04fec6fa7924e2dacbaa9ee4b8a1af6.xaml ";

        private static System.String NewFolder()
        {
            // A new GUID-named folder per call keeps each test's proxy apart from the others.
            System.String folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (System.String name in new System.String[] { "Host.exe", "RStO12_Tafel_2_Zeile_3_1_V2019_1.dll", "ProxyDllTemplate.tpl" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(folder, name));
            }
            return folder;
        }

        private static System.String Run(System.String folder, out System.Int32 exitCode)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "Host.exe");
            info.WorkingDirectory = folder;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process process = Process.Start(info))
            {
                // Standard error is read asynchronously while standard output is read to its end,
                // so neither pipe can fill and block the process; the error text is appended after
                // all of the output, not interleaved with it.
                System.Threading.Tasks.Task<System.String> error = process.StandardError.ReadToEndAsync();
                System.String output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                exitCode = process.ExitCode;
                return output;
            }
        }

        private static System.String Lines(System.String version)
        {
            return System.String.Join("\n", new System.String[] {
                "GetLogicalNames" + Tail + version,
                "GetInputParameters" + Tail + version,
                "GetOutputParameters" + Tail + version,
                "Draw" + Tail + version}) + "\n";
        }

        [Fact]
        public void RunsTheFourJobsThroughANewProxy()
        {
            System.String folder = NewFolder();
            System.Int32 exitCode;
            Assert.Equal(Lines("13.0.613.0"), Run(folder, out exitCode));
            Assert.Equal(0, exitCode);
            Assert.True(File.Exists(Path.Combine(folder, Proxy)));
        }

        [Fact]
        public void RebuildsOnlyForANewerTemplate()
        {
            System.String folder = NewFolder();
            System.String template = Path.Combine(folder, "ProxyDllTemplate.tpl");
            System.Int32 exitCode;
            Run(folder, out exitCode);
            File.WriteAllText(template, File.ReadAllText(template).Replace("%Version_Proxy%", "changed"));
            System.DateTime built = File.GetLastWriteTime(Path.Combine(folder, Proxy));
            // Dated an hour before the proxy, the template is older, so the existing proxy is
            // kept.
            File.SetLastWriteTime(template, built.AddHours(-1));
            Assert.Equal(Lines("13.0.613.0"), Run(folder, out exitCode));
            // Dated an hour after the proxy, the template now triggers a rebuild.
            File.SetLastWriteTime(template, built.AddHours(1));
            Assert.Equal(Lines("changed"), Run(folder, out exitCode));
            // With no template left, the last built proxy is still used.
            File.Delete(template);
            Assert.Equal(Lines("changed"), Run(folder, out exitCode));
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void ReportsTheCompilerErrorsAndDropsTheOldProxy()
        {
            System.String folder = NewFolder();
            System.String template = Path.Combine(folder, "ProxyDllTemplate.tpl");
            System.Int32 exitCode;
            Run(folder, out exitCode);
            // Stripping the closing braces leaves source that cannot compile.
            File.WriteAllText(template, File.ReadAllText(template).TrimEnd().TrimEnd('}'));
            // The later date forces a rebuild attempt from the broken template.
            File.SetLastWriteTime(template, File.GetLastWriteTime(Path.Combine(folder, Proxy)).AddHours(1));
            Assert.Matches("error CS[0-9]{4}", Run(folder, out exitCode));
            Assert.NotEqual(0, exitCode);
            // The proxy built by the first run is gone after the failed build.
            Assert.False(File.Exists(Path.Combine(folder, Proxy)));
        }
    }
}
