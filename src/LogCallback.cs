using System.Runtime.InteropServices;

/// <summary>
/// Called by the native editor plugin with each line it logs.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate void LogCallback(string text);
