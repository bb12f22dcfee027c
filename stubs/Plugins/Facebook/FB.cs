// Stand-in for the Facebook Unity SDK v6 (global FB and FBResult, namespace Facebook). No network: Init succeeds,
// Login signs in a fixed local test user, Feed and AppRequest succeed (a request to no one named is the dialog where
// the user picks their friend who does not play yet), API answers empty-but-valid Graph JSON (the friends batch: the
// test user's one friend who plays).
// Callbacks run on the next frame, as the SDK's would.
using System.Collections.Generic;
using UnityEngine;
using Facebook;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }

    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
    public FBResult(string text, string error) { Text = text; Error = error; }

    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FB
{
    private const string UserID = "100000000000001", FriendID = "100000000000002";
    /// <summary>The test user's friend who does not play yet.</summary>
    private const string NewFriendID = "100000000000009";
    private static int lastID;

    public static bool IsInitialized { get; private set; }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
    {
        IsInitialized = true;
        Later(() => { if (onInitComplete != null) onInitComplete(); });
    }

    public static void ActivateApp() { }

    public static void Login(string scope, FacebookDelegate callback)
    {
        Answer(callback, "{\"is_logged_in\":true,\"user_id\":\"" + UserID + "\",\"access_token\":\"local_test_token\","
            + "\"access_token_expires_at\":\"2030-01-01T00:00:00\"}");
    }

    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
        string picture, string mediaSource, string actionName, string actionLink, string reference,
        Dictionary<string, string[]> properties, FacebookDelegate callback)
    {
        Answer(callback, "{\"id\":\"" + UserID + "_" + (++lastID) + "\"}");
    }

    public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds,
        int? maxRecipients, string data, string title, FacebookDelegate callback)
    {
        Answer(callback, "{\"request\":\"" + (++lastID) + "\",\"to\":" + MiniJSON.jsonEncode(to ?? new[] { NewFriendID }) + "}");
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
    {
        string text;
        if (method == HttpMethod.DELETE) text = "{\"success\":true}";
        else if (query == "/me")
            text = "{\"id\":\"" + UserID + "\",\"name\":\"Test User\",\"gender\":\"male\","
                + "\"picture\":{\"data\":{\"url\":\"http://avatar.example/test_user.png\"}}}";
        else text = "{\"data\":[]}";
        Answer(callback, text);
    }

    // Only the Graph batch request (the user's friends who play) posts a form; it answers one batch entry: the test
    // user's one friend who plays.
    public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData)
    {
        string friends = "{\"data\":[{\"id\":\"" + FriendID + "\",\"name\":\"Test Friend\","
            + "\"picture\":{\"data\":{\"url\":\"http://avatar.example/test_friend.png\"}}}]}";
        Answer(callback, MiniJSON.jsonEncode(new System.Collections.ArrayList { new System.Collections.Hashtable { { "code", 200 }, { "body", friends } } }));
    }

    private static void Answer(FacebookDelegate callback, string text)
    {
        Later(() => { if (callback != null) callback(new FBResult(text, null)); });
    }

    private static void Later(System.Action action)
    {
        lock (Engine.MainThread) Engine.MainThread.Enqueue(action);
    }
}
