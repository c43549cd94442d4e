using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The translations read from Resources/translations.txt, one "key=value" a line. A key with no
/// translation gives the key itself.
/// </summary>
public class TextManager {

	private static TextManager translate_;
	private Dictionary<string, string> texts = new Dictionary<string, string>();

	public static TextManager translate {
		get {
			if (translate_ == null) {
				translate_ = new TextManager();
				foreach (string line in Resources.Load<TextAsset>("translations").text.Split('\n')) {
					int i = line.IndexOf('=');
					if (i > 0)
						translate_.texts[line.Substring(0, i)] = line.Substring(i + 1).TrimEnd('\r');
				}
			}
			return translate_;
		}
	}

	public string this[string key] {
		get {
			string text;
			return texts.TryGetValue(key, out text) ? text : key;
		}
	}

	public bool hasKey(string key) {
		return texts.ContainsKey(key);
	}
}
