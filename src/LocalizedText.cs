/*
 * Fills a UI Text from the localization manager: Start waits until the manager is ready, and any
 * text that SetText requested before then is applied afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour {

	public string key;
	internal string targetText;
	string[] targetVars;
	private Text text;
	// Use this for initialization
	IEnumerator Start () {
		text = GetComponent<Text>();
		while (!LocalizationManager.instance.IsReady())
		{
			yield return null;
		}

		text.text = LocalizationManager.instance.GetLocalizedValue(key);
		// A queued SetText request overrides the key's text, so the latest request wins.
		if (targetText != null) {
			text.text = LocalizationManager.instance.GetLocalizedValue(targetText, targetVars);
		}
	}
	public void SetText(string inputText, params string[] vars) {
		if (LocalizationManager.instance.IsReady() && text) {
			text.text = LocalizationManager.instance.GetLocalizedValue(inputText, vars);
		} else {
			targetText = inputText;
			targetVars = vars;
		}
	}
}
