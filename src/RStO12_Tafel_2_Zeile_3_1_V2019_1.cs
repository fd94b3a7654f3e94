/*
 * Builds or reuses a proxy assembly and forwards four parameterless calls to it by reflection. The
 * static constructor checks whether the compiled proxy next to the running assembly is missing or
 * older than a text template. If so, it fills the template's placeholders, compiles it with
 * CSharpCodeProvider, then loads the type. The methods and one instance it finds are cached in
 * static fields shared by every instance of this class. A compile or load failure throws from the
 * static constructor, so the type cannot be used afterwards.
 */
using System;
using System.IO;
using System.Reflection;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using Microsoft.CSharp;
namespace Subassembly
{
    internal class RStO12_Tafel_2_Zeile_3_1_V2019_1
    {
        private static object _subassemblyProxy;
        
        private static MethodInfo _DrawMethod;
        
        private static MethodInfo _GetLogicalNamesMethod;
        
        private static MethodInfo _GetInputParametersMethod;
        
        private static MethodInfo _GetOutputParametersMethod;
        
        static RStO12_Tafel_2_Zeile_3_1_V2019_1()
        {
            _subassemblyProxy = null;
            _DrawMethod = null;
            _GetLogicalNamesMethod = null;
            _GetInputParametersMethod = null;
            _GetOutputParametersMethod = null;
            // The proxy path comes from the executing assembly's folder, while the template comes
            // from the application executable's folder, which may differ.
            System.String running_module_path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            System.String proxy_dll_path = Path.Combine(running_module_path, "b04fec6fa7924e2dacbaa9ee4b8a1af6_Proxy.dll");
            System.String module_path = Path.GetDirectoryName(Application.ExecutablePath);
            System.String template_file = Path.Combine(module_path, "ProxyDllTemplate.tpl");
            System.Boolean generateProxyDll = false;
            if (!File.Exists(proxy_dll_path))
            {
                generateProxyDll = true;
            }
            else
            {
                // With a proxy present but no template, the existing proxy is kept as is.
                if (File.Exists(template_file))
                {
                    System.DateTime time_dll = File.GetLastWriteTime(proxy_dll_path);
                    System.DateTime time_template = File.GetLastWriteTime(template_file);
                    // Example: a proxy last written before the template's last edit is rebuilt; an
                    // equal or later time keeps it.
                    if (time_dll < time_template) generateProxyDll = true;
                }
            }
            if (generateProxyDll)
            {
                // A rebuild needs the template; if it is absent, ReadAllText throws and the type
                // fails to initialize.
                System.String template_code = File.ReadAllText(template_file);
                // Each Replace swaps every occurrence of a placeholder for a fixed value baked
                // into this class.
                System.String source_code = template_code.Replace("%SubassemblyClassName_Proxy%", "RStO12_Tafel_2_Zeile_3_1_V2019_1");
                source_code = source_code.Replace("%XamlFileName_Proxy%", "b04fec6fa7924e2dacbaa9ee4b8a1af6");
                source_code = source_code.Replace("%Version_Proxy%", "13.0.613.0");
                System.String dll_windowsform = "System.Windows.Forms.dll";
                System.String dll_csharp = "Microsoft.CSharp.dll";
                System.String dll_system = "System.dll";
                System.String[] compile_ref = new System.String[] {
                        dll_windowsform,
                        dll_csharp,
                        dll_system};
                // The old proxy is removed before the compiler writes a new file at the same path.
                if (File.Exists(proxy_dll_path)) File.Delete(proxy_dll_path);
                CompileCodes(source_code, compile_ref, proxy_dll_path);
            }
            InitializeMethods(proxy_dll_path);
        }
        
        private static void InitializeMethods(System.String dllFile)
        {
            try
            {
                System.Reflection.Assembly _assembly = System.Reflection.Assembly.LoadFrom(dllFile);
                // Passing true makes a missing type throw, which the catch below hands on with its
                // cause.
                System.Type _classType = _assembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.RStO12_Tafel_2_Zeile_3_1_V2019_1", true);
                // GetMethod returns null for a missing name, which only shows up later as a
                // failure in the matching wrapper.
                _DrawMethod = _classType.GetMethod("Draw");
                _GetLogicalNamesMethod = _classType.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = _classType.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = _classType.GetMethod("GetOutputParameters");
                // One instance serves all wrapper calls, so any state it keeps is shared.
                _subassemblyProxy = Activator.CreateInstance(_classType);
            }
            catch (System.Exception e)
            {
                throw new System.ApplicationException("Failed to load proxy assembly " + dllFile + "!", e);
            }
        }
        
        private static void CompileCodes(System.String sourceCodes, System.String[] assembliesReferenced, System.String outputDLLPath)
        {
            // The third argument asks the compiler to include debug information; output goes
            // straight to the given path.
            CompilerParameters paras = new CompilerParameters(assembliesReferenced, outputDLLPath, true);
            paras.GenerateExecutable = false;
            CSharpCodeProvider provider = new CSharpCodeProvider();
            try
            {
                CompilerResults results = provider.CompileAssemblyFromSource(paras, sourceCodes);
                if (results.Errors.HasErrors)
                {
                    System.String message = "Failed to compile assembly from source!";
                    // The message lists each compiler error on its own line after the header.
                    foreach (CompilerError error in results.Errors) message += Environment.NewLine + error.ToString();
                    throw new System.ApplicationException(message);
                }
            }
            finally
            {
                if (provider != null) provider.Dispose();
            }
        }
        
        public void Draw()
        {
            // Throws if initialization did not complete, since the method field or instance is
            // then null, or the static constructor has thrown.
            _DrawMethod.Invoke(_subassemblyProxy, null);
        }
        
        /// <summary>
        /// Like the other wrappers, this discards whatever the proxy method returns.
        /// </summary>
        public void GetLogicalNames()
        {
            _GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
        }
        
        public void GetOutputParameters()
        {
            _GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
        }
        
        public void GetInputParameters()
        {
            _GetInputParametersMethod.Invoke(_subassemblyProxy, null);
        }
    }
}
