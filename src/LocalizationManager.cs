/*
 * Keeps one persistent instance that loads a JSON key/value list from Resources/Localization into
 * a dictionary and returns translated strings. Start loads the file named by fileName. Callers
 * should check IsReady first, because a lookup made before loading returns the lowercased key
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LocalizationData
{
	public LocalizationItem[] items;
}

[System.Serializable]
public class LocalizationItem
{
	public string key;
	public string value;
}

public class LocalizationManager : MonoBehaviour {

	public static LocalizationManager instance;
	bool isReady = false;
	private Dictionary<string, string> localizedText;
	private string missingTextString = "Localized text not found";
	public string fileName = "enUS";

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
	}


	// Use this for initialization
	void Start () {
		LoadLocalizedText(fileName);
	}

	public void LoadLocalizedText(string fileName)
	{
		localizedText = new Dictionary<string, string>();
        var data = Resources.Load($"Localization/{fileName}").ToString();
		LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(data);

		for (int i = 0; i < loadedData.items.Length; i++)
		{
			// Keys are lowercased here and in GetLocalizedValue, so lookups ignore case; a
			// duplicate key makes Add throw.
			localizedText.Add(loadedData.items[i].key.ToLower(), loadedData.items[i].value);
		}

		Debug.Log("Data loaded, dictionary contains : " + localizedText.Count + " entries");
		isReady = true;
	}

	public bool IsReady()
	{
		return isReady;
	}

	public string GetLocalizedValue(string key, string[] vars = null)
	{
		key = key.ToLower();
		if (localizedText == null) { return key; }
		
		string result = missingTextString;

		if (localizedText.ContainsKey(key))
		{
			result = localizedText[key];
			if (vars != null) {
				for (int c = 0; c < vars.Length; c++) {
					// Placeholders {0}, {1} and so on are replaced by vars in order; for example,
					// "Level {0}" with ["3"] gives "Level 3".
					result = result.Replace("{" + c + "}", vars[c]);
				}
			}
		}
			return result;
	}
}
