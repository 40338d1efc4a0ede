using System;
using System.Collections.Generic;
using UnityEngine;

public enum LanguageCode { EN, ES, CA, FR, RU }

/// <summary>
/// Localised texts, read from Data/Strings_XX.txt (one "Sheet.key=text" line each, # comments).
/// The language is the saved one (AppPlayerPrefs.language), else the device's. A key missing in it
/// comes from EN, and a key missing there too is returned as it is.
/// </summary>
public static class Language {
	static Dictionary<LanguageCode, Dictionary<string, string>> texts = new Dictionary<LanguageCode, Dictionary<string, string>>();

	public static string Get(string key){
		return Get(key, "General");
	}

	public static string Get(string key, string sheet){
		string text;
		if(Texts(Current()).TryGetValue(sheet + "." + key, out text) || Texts(LanguageCode.EN).TryGetValue(sheet + "." + key, out text))
			return text;
		return key;
	}

	/// <summary>
	/// The device language if it is one of the game's, else EN.
	/// </summary>
	public static LanguageCode CurrentLanguage(){
		switch(Application.systemLanguage){
			case SystemLanguage.Spanish: return LanguageCode.ES;
			case SystemLanguage.Catalan: return LanguageCode.CA;
			case SystemLanguage.French: return LanguageCode.FR;
			case SystemLanguage.Russian: return LanguageCode.RU;
			default: return LanguageCode.EN;
		}
	}

	/// <summary>
	/// The saved language; an unknown or empty code gives the device language.
	/// </summary>
	static LanguageCode Current(){
		LanguageCode lang;
		return Enum.TryParse(AppPlayerPrefs.language, out lang) && Enum.IsDefined(typeof(LanguageCode), lang) ? lang : CurrentLanguage();
	}

	static Dictionary<string, string> Texts(LanguageCode lang){
		Dictionary<string, string> sheet;
		if(!texts.TryGetValue(lang, out sheet)){
			sheet = new Dictionary<string, string>();
			foreach(string line in Resources.Load<TextAsset>("Strings_" + lang).text.Split('\n')){
				int eq = line.IndexOf('=');
				if(eq > 0 && !line.StartsWith("#"))
					sheet[line.Substring(0, eq)] = line.Substring(eq + 1).TrimEnd('\r');
			}
			texts[lang] = sheet;
		}
		return sheet;
	}
}
