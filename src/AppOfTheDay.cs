using UnityEngine;

/// <summary>
/// On the app-of-the-day button's sprite, hidden until the plugin says the app of the day is ready.
/// </summary>
public class AppOfTheDay : MonoBehaviour {

	public void AppOfTheDayReady(string param) {
		gameObject.SetActive(true);
	}
}
