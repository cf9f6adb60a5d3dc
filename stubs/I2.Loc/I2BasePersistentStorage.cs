// Stand-in for I2 Localization's I2BasePersistentStorage (the package is not here): the default settings storage,
// kept in PlayerPrefs; files are written under the engine's data folders.
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public partial class I2BasePersistentStorage
    {
        public virtual void SetSetting_String(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public virtual string GetSetting_String(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public virtual void DeleteSetting(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public virtual void ForceSaveSettings()
        {
            PlayerPrefs.Save();
        }

        public virtual bool HasSetting(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public virtual bool SaveFile(PersistentStorage.eFileType fileType, string fileName, string data, bool logExceptions = true)
        {
            try
            {
                string path = GetFilePath(fileType, fileName);
                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                File.WriteAllText(path, data);
                return true;
            }
            catch (System.Exception e)
            {
                if (logExceptions)
                    Debug.LogError("Could not write the file " + fileName + ": " + e);
                return false;
            }
        }

        private static string GetFilePath(PersistentStorage.eFileType fileType, string fileName)
        {
            switch (fileType)
            {
                case PersistentStorage.eFileType.Persistent:
                    return Path.Combine(Application.persistentDataPath, fileName);
                case PersistentStorage.eFileType.Temporal:
                    return Path.Combine(Application.temporaryCachePath, fileName);
                case PersistentStorage.eFileType.Streaming:
                    return Path.Combine(Application.streamingAssetsPath, fileName);
                default:
                    return fileName;
            }
        }
    }
}
