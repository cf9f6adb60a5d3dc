// Stand-in for I2 Localization's PersistentStorage (the package is not here): where the library keeps its settings
// (the chosen language). The game may put its own storage in mStorage.
namespace I2.Loc
{
    public static partial class PersistentStorage
    {
        public enum eFileType
        {
            Raw, Persistent, Temporal, Streaming
        }

        public static I2BasePersistentStorage mStorage;

        private static I2BasePersistentStorage Storage
        {
            get
            {
                if (mStorage == null)
                    mStorage = new I2BasePersistentStorage();
                return mStorage;
            }
        }

        public static void SetSetting_String(string key, string value)
        {
            Storage.SetSetting_String(key, value);
        }

        public static string GetSetting_String(string key, string defaultValue)
        {
            return Storage.GetSetting_String(key, defaultValue);
        }

        public static void DeleteSetting(string key)
        {
            Storage.DeleteSetting(key);
        }

        public static bool HasSetting(string key)
        {
            return Storage.HasSetting(key);
        }

        public static void ForceSaveSettings()
        {
            Storage.ForceSaveSettings();
        }

        public static bool SaveFile(eFileType fileType, string fileName, string data, bool logExceptions = true)
        {
            return Storage.SaveFile(fileType, fileName, data, logExceptions);
        }
    }
}
