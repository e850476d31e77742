using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

/// <summary>
/// Builds the Graph's picture queries and reads its JSON answers into dictionaries
/// (Dictionary&lt;string, object&gt;) and lists (List&lt;object&gt;).
/// </summary>
public static class Util {

    /// <summary>
    /// The picture query for FB.API; redirect=false makes the answer carry the picture's url.
    /// </summary>
    public static string GetPictureURL(string facebookID, int width, int height, string type = null) {
        string url = "/" + facebookID + "/picture?width=" + width + "&height=" + height + "&redirect=false";
        if(type != null) {
            url += "&type=" + type;
        }
        return url;
    }

    public static Dictionary<string, object> DeserializeJSONProfile(string response) {
        return (Dictionary<string, object>)ToObject(JToken.Parse(response));
    }

    /// <summary>
    /// The friends of a /me answer, each a dictionary; none when the answer has no friends.
    /// </summary>
    public static List<object> DeserializeJSONFriends(string response) {
        var profile = DeserializeJSONProfile(response);
        if(!profile.ContainsKey("friends")) {
            return new List<object>();
        }
        return (List<object>)((Dictionary<string, object>)profile["friends"])["data"];
    }

    /// <summary>
    /// The score inside a scores value ({"data":[{"score":N}]}); 0 when the list is empty.
    /// </summary>
    public static int GetScore(object scores) {
        var data = (List<object>)((Dictionary<string, object>)scores)["data"];
        if(data.Count == 0) {
            return 0;
        }
        return System.Convert.ToInt32(((Dictionary<string, object>)data[0])["score"]);
    }

    /// <summary>
    /// Whether a /me/permissions answer grants publish_actions.
    /// </summary>
    public static bool HasPublishPermission(string response) {
        var data = (List<object>)DeserializeJSONProfile(response)["data"];
        return data.Cast<Dictionary<string, object>>().Any(p => (string)p["permission"] == "publish_actions" && (string)p["status"] == "granted");
    }

    public static string DeserializePictureURLString(string response) {
        return (string)((Dictionary<string, object>)DeserializeJSONProfile(response)["data"])["url"];
    }

    public static void LogError(string message) {
        Debug.LogError(message);
    }

    static object ToObject(JToken token) {
        switch(token.Type) {
            case JTokenType.Object:
                return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToObject(p.Value));
            case JTokenType.Array:
                return token.Select(ToObject).ToList();
            default:
                return ((JValue)token).Value;
        }
    }
}
