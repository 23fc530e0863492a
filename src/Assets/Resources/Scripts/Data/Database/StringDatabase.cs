/*
 * Holds the key-to-text table for the language in GameManager.Instance.defalutLanguage, in a
 * static dictionary shared by every caller. Either Initialize overload replaces the whole table
 * from a languageData array. One loads Data/data itself; the other takes an already parsed root,
 * such as the one GameDataBase.LoadData passes. Until one of them runs, GetString returns the
 * [STRING] marker.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class StringDatabase: MonoBehaviour {
	static Dictionary<string, string> languages;
	
	public static string NOT_FOUND_STRING{
		get { 
			return "[STRING]";
		}
	}
	
	public static bool Initialize()
	{
		languages = new Dictionary<string, string>();
		TextAsset textData = (TextAsset)Common.ResourceLoad("Data/data", FileType.json);
		JsonData jsonData = JsonMapper.ToObject(textData.text);
		jsonData = jsonData["languageData"];
		Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/LanguageData)",jsonData.Count));
		for(int i = 0; i < jsonData.Count; ++i)
		{
			// If the chosen language column is absent or not a string, the row's English column is
			// stored instead. When StrKey rows repeat, the last value is kept.
			try{
				string data = (string)jsonData[i][GameManager.Instance.defalutLanguage.ToString()];
				languages[ (string)jsonData[i]["StrKey"] ] = data;
			}
			catch(System.Exception)
			{
				string data = (string)jsonData[i][LanguageType.English.ToString()];
				languages[ (string)jsonData[i]["StrKey"] ] = data;
			}
		}
		Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/LanguageData).",jsonData.Count));
		return true;
	}
	
	public static bool Initialize(JsonData data)
	{
		languages = new Dictionary<string, string>();
		data = data["languageData"];
		Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/LanguageData)",data.Count));
		for(int i = 0; i < data.Count; ++i)
		{
			try{
				string langData = (string)data[i][GameManager.Instance.defalutLanguage.ToString()];
				languages[ (string)data[i]["StrKey"] ] = langData;
			}
			catch(System.Exception)
			{
				string langData = (string)data[i][LanguageType.English.ToString()];
				languages[ (string)data[i]["StrKey"] ] = langData;
			}
		}
		Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/LanguageData).",data.Count));
		return true;
	}

    public static string GetString(string strKey)
    {
        string langStr = NOT_FOUND_STRING;
        if (languages != null && languages.ContainsKey(strKey))
        {
            langStr = languages[strKey];
        }
        // Turns the two-character sequence backslash n stored in the data into a real line break.
        return langStr.Replace("\\n", "\n");
    }

    public static string GetStringOrOrgString(string strKey)
    {
        string langStr = NOT_FOUND_STRING;
        if (languages != null && languages.ContainsKey(strKey))
        {
            langStr = languages[strKey];
        }

        // On a miss the key itself is returned. A stored value equal to the [STRING] marker is
        // treated the same way.
        if(langStr == NOT_FOUND_STRING)		return strKey;

        return langStr.Replace("\\n", "\n");
    }

    void Start () 
    {
	
    }
	
    void Update () {
	
    }
}
