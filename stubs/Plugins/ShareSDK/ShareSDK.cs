// Stand-in for the ShareSDK Unity plug-in (cn.sharesdk.unity3d). No network and no platform apps: every platform's
// client counts as installed, Authorize and GetUserInfo sign in a fixed local test user, ShareContent succeeds.
// Each answer reaches the matching handler on the next frame, as the SDK's native callback would. The platforms
// authorized are kept on the device (a file in persistentDataPath), as the SDK keeps them from one start to the next.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { Unknown = 0, SinaWeibo = 1, WeChat = 22, WeChatMoments = 23, QQ = 24 }

    public enum ResponseState { Begin = 0, Success = 1, Fail = 2, Cancel = 3 }

    public enum ContentType { Text = 1, Image = 2 }

    public class ShareContent
    {
        internal readonly Hashtable values = new Hashtable();

        public void SetText(string text) { values["text"] = text; }
        public void SetImagePath(string path) { values["imagePath"] = path; }
        public void SetTitle(string title) { values["title"] = title; }
        public void SetDesc(string desc) { values["desc"] = desc; }
        public void SetUrl(string url) { values["url"] = url; }
        public void SetSite(string site) { values["site"] = site; }
        public void SetShareType(ContentType type) { values["type"] = (int)type; }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler shareHandler;
        public EventHandler showUserHandler;
        public EventHandler getFriendsHandler;
        public EventHandler followFriendHandler;

        private int lastReqID;

        private static string AuthFile { get { return Path.Combine(Application.persistentDataPath, "sharesdk-auth.txt"); } }

        private static string[] Authorized() { return File.Exists(AuthFile) ? File.ReadAllLines(AuthFile) : new string[0]; }

        public bool IsClientValid(PlatformType type) { return true; }

        public bool IsAuthorized(PlatformType type) { return Authorized().Contains(type.ToString()); }

        public int Authorize(PlatformType type)
        {
            File.WriteAllLines(AuthFile, Authorized().Union(new[] { type.ToString() }));
            return Answer(() => authHandler, type, TestUser());
        }

        public void CancelAuthorize(PlatformType type) { File.WriteAllLines(AuthFile, Authorized().Where(t => t != type.ToString()).ToArray()); }

        public int GetUserInfo(PlatformType type)
        {
            return Answer(() => showUserHandler, type, TestUser());
        }

        public int ShareContent(PlatformType type, ShareContent content)
        {
            return Answer(() => shareHandler, type, (Hashtable)content.values.Clone());
        }

        // The fixed local user, with the fields the game reads for Weibo, QQ and WeChat.
        private static Hashtable TestUser()
        {
            Hashtable user = new Hashtable();
            user["sdk_uid"] = "local_test_user";
            user["sdk_nickname"] = "TestUser";
            user["sdk_gender"] = 1;
            user["avatar_large"] = "http://avatar.example/test_user.png";
            user["location"] = "Test City";
            user["figureurl_qq_2"] = "http://avatar.example/test_user.png";
            user["headimgurl"] = "http://avatar.example/test_user/0";
            user["province"] = "Test Province";
            user["city"] = "Test City";
            return user;
        }

        private int Answer(Func<EventHandler> handler, PlatformType type, Hashtable data)
        {
            int reqID = ++lastReqID;
            lock (Engine.MainThread)
                Engine.MainThread.Enqueue(() =>
                {
                    EventHandler h = handler();
                    if (h != null) h(reqID, ResponseState.Success, type, data);
                });
            return reqID;
        }
    }
}
