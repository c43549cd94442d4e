using System.Collections.Generic;
using Facebook.MiniJSON;

/// <summary>
/// Helpers over the Graph API's answers.
/// </summary>
public class Util {

	public static string GetPictureURL(string facebookID, int width, int height) {
		return facebookID + "/picture?width=" + width + "&height=" + height;
	}

	/// <summary>
	/// The "data" list of a scores answer.
	/// </summary>
	public static List<object> DeserializeScores(string response) {
		var answer = Json.Deserialize(response) as Dictionary<string, object>;
		return (List<object>)answer["data"];
	}

	public static Dictionary<string, string> DeserializeJSONProfile(string response) {
		return stringFields(Json.Deserialize(response));
	}

	/// <summary>
	/// The "friends.data" list of a profile answer.
	/// </summary>
	public static List<object> DeserializeJSONFriends(string response) {
		var answer = Json.Deserialize(response) as Dictionary<string, object>;
		var friends = (Dictionary<string, object>)answer["friends"];
		return (List<object>)friends["data"];
	}

	public static Dictionary<string, string> getFriend(List<object> friends, int i) {
		return stringFields(friends[i]);
	}

	static Dictionary<string, string> stringFields(object entry) {
		var fields = new Dictionary<string, string>();
		foreach (var kv in (Dictionary<string, object>)entry) {
			if (kv.Value is string)
				fields[kv.Key] = (string)kv.Value;
		}
		return fields;
	}
}
