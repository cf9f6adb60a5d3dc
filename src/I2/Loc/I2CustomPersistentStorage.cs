/*
 * Saves settings as RBPrefs strings. Values over 8000 characters are split into numbered chunk
 * keys, and the original key holds a marker followed by the chunk count. Reading and deleting look
 * for that marker so they can join or remove the chunks. Any exception is logged, and on a read
 * the default is returned instead. File saving does nothing and reports success.
 */
namespace I2.Loc
{
	/// <summary>
	/// Persistent storage for localization settings, backed by RBPrefs.
	/// Long values are split into several chunks.
	/// </summary>
	public class I2CustomPersistentStorage : I2BasePersistentStorage
	{
		#region Unity Player-Prefabs

		public override void SetSetting_String(string key, string value)
		{
			try
			{
				int length = value.Length;
				// Example: a 20000-character value gives CeilToInt(2.5) = 3 chunks of 8000, 8000
				// and 4000 characters.
				int maxLen = 8000;
				if (length <= maxLen)
					RBPrefs.SetString(key, value);
				else
				{
					int numChucks = UnityEngine.Mathf.CeilToInt((float) length/(float) maxLen);

					for (int i = 0; i < numChucks; ++i)
					{
						int startIndex = maxLen*i;
						RBPrefs.SetString(string.Format("[I2split]{0}{1}", i, key),
							value.Substring(startIndex, UnityEngine.Mathf.Min(maxLen, length - startIndex)));
					}

					// The marker is written only after every chunk is stored, so an exception
					// partway through leaves the key without it.
					RBPrefs.SetString(key, "[$I2#@div$]" + numChucks);
				}
			}
			catch (System.Exception)
			{
				UnityEngine.Debug.LogError("Error saving PlayerPrefs " + key);
			}
		}

		public override string GetSetting_String(string key, string defaultValue)
		{
			try
			{
				string value = RBPrefs.GetString(key, defaultValue);
				if (!string.IsNullOrEmpty(value) && value.StartsWith("[$I2#@div$]"))
				{
					// The number after the marker is the chunk count. Chunks are appended in index
					// order, and a missing chunk reads as empty.
					var numChunks = System.Int32.Parse(value.Substring("[$I2#@div$]".Length));
					value = "";
					for (int i = 0; i < numChunks; ++i)
					{
						value += RBPrefs.GetString(string.Format("[I2split]{0}{1}", i, key), "");
					}
				}

				return value;
			}
			catch (System.Exception)
			{
				UnityEngine.Debug.LogError("Error loading PlayerPrefs " + key);
				return defaultValue;
			}
		}

		public override void DeleteSetting(string key)
		{
			try
			{
				string value = RBPrefs.GetString(key, null);
				if (!string.IsNullOrEmpty(value) && value.StartsWith("[$I2#@div$]"))
				{
					var numChunks = System.Int32.Parse(value.Substring("[$I2#@div$]".Length));
					for (int i = 0; i < numChunks; ++i)
					{
						RBPrefs.DeleteKey(string.Format("[I2split]{0}{1}", i, key));
					}
				}

				RBPrefs.DeleteKey(key);
			}
			catch (System.Exception)
			{
				UnityEngine.Debug.LogError("Error deleting PlayerPrefs " + key);
			}
		}

		public override bool SaveFile(PersistentStorage.eFileType fileType, string fileName, string data, bool logExceptions = true)
		{
			return true;
		}

		public override void ForceSaveSettings() { RBPrefs.Save(); }
		public override bool HasSetting(string key) { return RBPrefs.HasKey(key); }

		#endregion Unity Player-Prefabs
	}
}
