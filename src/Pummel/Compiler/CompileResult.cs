using System.Collections.Generic;
using System.Reflection;

namespace Pummel.Compiler
{
    /// <summary>
    /// What compiling a mod's C# gives back: the loaded assembly, or the compiler's errors (null
    /// when there are none).
    /// </summary>
    public class CompileResult
    {
        public Assembly assembly;
        public List<string> errors;
    }
}
