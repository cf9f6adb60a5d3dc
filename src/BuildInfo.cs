/*
 * Reads the build timestamp once from a binary file in streaming assets and caches it; if reading
 * fails, the current time is cached instead and the error is logged.
 */
using System;
using System.IO;

using UnityEngine;


public static class BuildInfo
{
    public static string filePath = Application.streamingAssetsPath + "/BuildInfo.info";
    /// <summary>
    /// DateTime.MinValue means not loaded yet; once set, later reads return the cached value.
    /// </summary>
    static DateTime time = DateTime.MinValue;
    public static DateTime BuildTime
    {
        get
        {
            // Only read time if we haven't already
            // Value will never be total minimum DateTime if so
            if(time == DateTime.MinValue)
            {
                try
                {
                    using (BinaryReader binReader = new BinaryReader(File.OpenRead(filePath)))
                    {
                        // The first eight bytes are read as a little-endian Int64 tick count.
                        time = new DateTime(binReader.ReadInt64());
                    }
                }
                catch (Exception ex)
                {
                    time = DateTime.Now;
                    Debug.LogError("Couldn't load BuildTime: " + ex.Message + "\n" + ex.StackTrace);
                }
            }
            return time;
        }
    }
}
