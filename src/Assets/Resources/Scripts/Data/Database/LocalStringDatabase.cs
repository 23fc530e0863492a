/*
 * Keeps its own static key-to-text table, separate from StringDatabase's. Initialize fills it from
 * the locallanguageData array of Data/localString, for the language passed in. When a key is
 * absent or Initialize has not run, lookups return the [STRING] marker, or the key itself for
 * GetStringOrOrgString.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class LocalStringDatabase : MonoBehaviour {
	static Dictionary<string, string> languages;
	
	public static string NOT_FOUND_STRING{
		get { 
			return "[STRING]";
		}
	}

	public static bool Initialize(LanguageType langType)
	{
		languages = new Dictionary<string, string>();
		TextAsset textData = (TextAsset)Common.ResourceLoad("Data/localString", FileType.json);
		JsonData jsonData = JsonMapper.ToObject(textData.text);
		jsonData = jsonData["locallanguageData"];
		Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/locallanguageData)",jsonData.Count));
		for(int i = 0; i < jsonData.Count; ++i)
		{
			// A row whose language column can't be read as a string falls back to its English
			// column. A later row with the same StrKey replaces the earlier one.
			try{
				string data = (string)jsonData[i][langType.ToString()];
				languages[ (string)jsonData[i]["StrKey"] ] = data;
			}
			catch(System.Exception)
			{
				string data = (string)jsonData[i][LanguageType.English.ToString()];
				languages[ (string)jsonData[i]["StrKey"] ] = data;
			}
		}
		Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/locallanguageData).",jsonData.Count));
		return true;
	}
	
	public static string GetString(string strKey)
	{
		string langStr = NOT_FOUND_STRING;
		if(languages != null && languages.ContainsKey (strKey))
		{
			langStr = languages[strKey];
		}
		return langStr.Replace("\\n", "\n");
	}
	
	public static string GetStringOrOrgString(string strKey)
	{
		string langStr = NOT_FOUND_STRING;
		if(languages != null && languages.ContainsKey (strKey))
		{
			langStr = languages[strKey];
		}
		
		if(langStr == NOT_FOUND_STRING)		return strKey;
		
		return langStr.Replace("\\n", "\n");
	}
}
