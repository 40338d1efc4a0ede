using UnityEngine;

/// <summary>
/// The game's saved values over PlayerPrefs, kept as strings; an INT value never written reads "0".
/// </summary>
public static class AppPlayerPrefs {
	public enum PARAM_TYPE { INT }

	public static string getValue(string key, PARAM_TYPE type){
		return PlayerPrefs.GetString(key, "0");
	}

	public static void recordValue(string key, string value, PARAM_TYPE type){
		PlayerPrefs.SetString(key, value);
	}

	/// <summary>
	/// The chosen language code ("EN", "ES", ...), empty until set; Language reads it.
	/// </summary>
	public static string language {
		get { return PlayerPrefs.GetString("language", string.Empty); }
		set { PlayerPrefs.SetString("language", value); }
	}
}
