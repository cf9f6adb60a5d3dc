using System;

/// <summary>
/// The platforms a PlatformRule applies to.
/// </summary>
[Flags]
public enum PlatformTypeFlags
{
	None = 0,
	Steam = 1 << 0
}
