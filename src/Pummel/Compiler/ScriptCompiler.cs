using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Pummel.Compiler
{
    /// <summary>
    /// Compiles a mod's C# (scripts written by hand and the code generated from visual scripts)
    /// into one assembly and loads it. The game's own assembly, the engine's and the runtime's are
    /// the references, so the code can use everything the game's own scripts use.
    /// </summary>
    public static class ScriptCompiler
    {
        /// <summary>
        /// Gives the loaded assembly when the sources compile, else the errors and no assembly.
        /// </summary>
        public static CompileResult Compile(string assemblyName, IEnumerable<string> sources)
        {
            List<SyntaxTree> trees = new List<SyntaxTree>();
            foreach (string source in sources)
            {
                trees.Add(CSharpSyntaxTree.ParseText(source));
            }

            CSharpCompilation compilation = CSharpCompilation.Create(
                assemblyName,
                trees,
                GetReferences(),
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary, allowUnsafe: true));

            CompileResult result = new CompileResult();
            using (MemoryStream stream = new MemoryStream())
            {
                var emitResult = compilation.Emit(stream);
                if (!emitResult.Success)
                {
                    result.errors = new List<string>();
                    foreach (Diagnostic diagnostic in emitResult.Diagnostics)
                    {
                        if (diagnostic.Severity == DiagnosticSeverity.Error)
                        {
                            result.errors.Add(diagnostic.ToString());
                        }
                    }
                    return result;
                }
                result.assembly = Assembly.Load(stream.ToArray());
            }
            return result;
        }

        private static List<MetadataReference> GetReferences()
        {
            List<MetadataReference> references = new List<MetadataReference>();
            HashSet<string> paths = new HashSet<string>();
            // The runtime's assemblies, as the host lists them.
            string platformAssemblies = (string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES");
            foreach (string path in platformAssemblies.Split(Path.PathSeparator))
            {
                paths.Add(path);
            }
            // The game's assembly and the engine's.
            paths.Add(typeof(ScriptCompiler).Assembly.Location);
            paths.Add(typeof(UnityEngine.Object).Assembly.Location);

            foreach (string path in paths)
            {
                references.Add(MetadataReference.CreateFromFile(path));
            }
            return references;
        }
    }
}
