// Stand-in for the Facebook SDK and the Graph server behind it: answers the game's calls from
// graph.json (or the file that FACEBOOK_GRAPH names), grants at login what is asked, and prints
// the dialogs. Every callback comes on a later frame, delivered by a hidden object of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook {
    public enum HttpMethod { GET, POST }
}

public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isGameShown);

public delegate void FacebookDelegate(FBResult result);

public class FBResult {
    public string Text;
    public string Error;
}

public static class FB {
    private static JObject graph;
    private static string folder;
    private static HashSet<string> granted = new HashSet<string>();
    private static Delivery delivery;

    public static bool IsLoggedIn { get; private set; }

    /// <summary>
    /// Loads the Graph data afresh, logged out.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
        string path = Environment.GetEnvironmentVariable("FACEBOOK_GRAPH");
        if (string.IsNullOrEmpty(path)) {
            path = Path.Combine(AppContext.BaseDirectory, "graph.json");
        }
        folder = Path.GetDirectoryName(Path.GetFullPath(path));
        graph = JObject.Parse(File.ReadAllText(path));
        IsLoggedIn = false;
        granted.Clear();
        Later(() => onInitComplete());
    }

    /// <summary>
    /// The sign-in's stand-in: grants every permission in scope (comma-separated) and logs in.
    /// </summary>
    public static void Login(string scope, FacebookDelegate callback) {
        Later(() => {
            granted.UnionWith(scope.Split(','));
            IsLoggedIn = true;
            callback(new FBResult { Text = new JObject { ["user_id"] = graph["me"], ["granted_scopes"] = scope }.ToString(Newtonsoft.Json.Formatting.None) });
        });
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null) {
        // Only the part before '?' reaches the answer, so a picture query's width, height and
        // redirect are ignored, whereas the Graph API resizes the picture and honours redirect.
        FBResult result = Answer(query.Split('?')[0], method, formData);
        Later(() => callback?.Invoke(result));
    }

    public static void AppRequest(string message) {
        Debug.Log("Facebook app request: " + message);
    }

    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", FacebookDelegate callback = null) {
        Debug.Log("Facebook feed to " + toId + ": " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + link + " | " + picture);
        if (callback != null) {
            Later(() => callback(new FBResult { Text = "{}" }));
        }
    }

    private static FBResult Answer(string path, HttpMethod method, Dictionary<string, string> formData) {
        if (!IsLoggedIn) {
            return new FBResult { Error = "An active access token must be used to query information about the current user." };
        }
        JObject me = User((string)graph["me"]);
        string[] parts = path.Split('/');
        if (method == HttpMethod.GET && path == "/me") {
            JObject answer = Profile(me);
            answer["friends"] = new JObject { ["data"] = new JArray(Users().Where(u => u != me).Select(Profile)) };
            return Ok(answer);
        }
        if (method == HttpMethod.GET && path == "/me/permissions") {
            return Ok(new JObject { ["data"] = new JArray(granted.Select(p => new JObject { ["permission"] = p, ["status"] = "granted" })) });
        }
        if (method == HttpMethod.POST && path == "/me/scores") {
            if (!granted.Contains("publish_actions")) {
                return new FBResult { Error = "(#200) Requires extended permission: publish_actions" };
            }
            // The score must come as form data under "score" and parse as an int, or this line
            // throws; the Graph API answers such a request with an error instead.
            me["score"] = int.Parse(formData["score"]);
            return Ok(new JObject { ["success"] = true });
        }
        JObject user = parts.Length == 3 && parts[2] == "picture" ? (parts[1] == "me" ? me : User(parts[1])) : null;
        if (method == HttpMethod.GET && user != null) {
            return Ok(new JObject { ["data"] = new JObject { ["url"] = "file://" + Path.Combine(folder, (string)user["picture"]) } });
        }
        return new FBResult { Error = "Unknown path components: " + path };
    }

    private static FBResult Ok(JObject answer) {
        return new FBResult { Text = answer.ToString(Newtonsoft.Json.Formatting.None) };
    }

    private static IEnumerable<JObject> Users() {
        return graph["users"].Children<JObject>();
    }

    private static JObject User(string id) {
        return Users().FirstOrDefault(u => (string)u["id"] == id);
    }

    // The user as the Graph gives it: scores only when the user has a score.
    private static JObject Profile(JObject user) {
        var profile = new JObject { ["id"] = user["id"], ["first_name"] = user["first_name"], ["last_name"] = user["last_name"] };
        if (user["score"] != null) {
            profile["scores"] = new JObject { ["data"] = new JArray(new JObject { ["score"] = user["score"] }) };
        }
        return profile;
    }

    private static void Later(Action callback) {
        if (!delivery) {
            var go = new GameObject("Facebook SDK") { hideFlags = HideFlags.HideAndDontSave };
            UnityEngine.Object.DontDestroyOnLoad(go);
            delivery = go.AddComponent<Delivery>();
        }
        delivery.due.Add((Time.frameCount, callback));
    }

    // Runs, each frame, the callbacks asked for on an earlier frame.
    private class Delivery : MonoBehaviour {
        internal List<(int frame, Action callback)> due = new List<(int, Action)>();

        private void Update() {
            foreach (var d in due.Where(d => d.frame < Time.frameCount).ToList()) {
                due.Remove(d);
                d.callback();
            }
        }
    }
}
