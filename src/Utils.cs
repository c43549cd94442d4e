using UnityEngine;

public class Utils {

	/// <summary>
	/// The component T on the direct child named childName.
	/// </summary>
	public static T Child<T>(GameObject go, string childName) where T : Component {
		return go.transform.Find(childName).GetComponent<T>();
	}

	public static bool isTablet {
		get {
			return ELLEDEX.Common.isTablet();
		}
	}
}
