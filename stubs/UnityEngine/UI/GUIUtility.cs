// Stand-in for UnityEngine's GUIUtility (the engine is not here).
namespace UnityEngine
{
    public partial class GUIUtility
    {
        // There is no system clipboard here; the text is kept in memory for the run.
        public static string systemCopyBuffer { get; set; } = "";
    }
}
