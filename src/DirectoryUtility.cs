using System.IO;
using System.Linq;

/// <summary>
/// File system helpers for whole folders.
/// </summary>
public static class DirectoryUtility
{
    /// <summary>
    /// Copies the files of a folder into another, creating it when missing and overwriting files of
    /// the same name; with copySubDirs the subfolders are copied the same way. Files whose extension
    /// is in excludedExtensions (e.g. ".meta") are left out.
    /// </summary>
    public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, string[] excludedExtensions = null)
    {
        DirectoryInfo dir = new DirectoryInfo(sourceDirName);
        if (!dir.Exists)
        {
            throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
        }

        Directory.CreateDirectory(destDirName);

        foreach (FileInfo file in dir.GetFiles())
        {
            if (excludedExtensions != null && excludedExtensions.Contains(file.Extension))
            {
                continue;
            }
            file.CopyTo(Path.Combine(destDirName, file.Name), true);
        }

        if (copySubDirs)
        {
            foreach (DirectoryInfo subdir in dir.GetDirectories())
            {
                DirectoryCopy(subdir.FullName, Path.Combine(destDirName, subdir.Name), true, excludedExtensions);
            }
        }
    }
}
