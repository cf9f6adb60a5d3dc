using System.IO;
using UnityEngine;

/// <summary>
/// The frame-time recorder's storage: each recording is a folder of *.data graphs under
/// RecorderDirectory, which FPSRecorderUI lists.
/// </summary>
public static class FPSCounter
{
	/// <summary>
	/// The folder of the recordings, created when first asked for.
	/// </summary>
	public static string RecorderDirectory
	{
		get
		{
			string directory = Path.Combine(Application.persistentDataPath, "FPSRecorder");
			Directory.CreateDirectory(directory);
			return directory;
		}
	}
}
