namespace Utilities {
	/// <summary>
	/// Kept in UnityEngine.PlayerPrefs, so both names read and write one store. A bool is stored as 1 or 0.
	/// </summary>
	public static class PlayerPrefs {
		public static bool GetBool (string key, bool defaultValue) {
			return UnityEngine.PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
		}

		public static int GetInt (string key, int defaultValue) {
			return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt (string key, int value) {
			UnityEngine.PlayerPrefs.SetInt(key, value);
		}
	}
}
