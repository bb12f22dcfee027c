// Scene "GameLogin": its root objects.
using UnityEngine;
using UnityEngine.EventSystems;
using cn.sharesdk.unity3d;

public static partial class Scenes
{
    private static void BuildGameLogin()
    {
        new GameObject("MainMenuCtrl").AddComponent<MainMenuCtrl>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("MiBP").AddComponent<MiBP>();
        GameObject share = new GameObject("ShareBP");
        share.AddComponent<ShareSDK>();
        // the scene's ShareBP, as serialized: its SDK user's strings are empty (the GalleTec login reads them)
        ShareBP bp = share.AddComponent<ShareBP>();
        bp.sdkUid = bp.sdkNickname = bp.sdkHeadUrl = bp.sdkLocation = string.Empty;
        new GameObject("JPushBP").AddComponent<JPushBP>();
        // LoginScene with its UI (view Start/LoginScene): patch panel, server choice, and "Offset", the parent of
        // the login window
        GameObject root = (GameObject)Object.Instantiate(Resources.Load("Start/LoginScene"));
        root.name = "LoginScene";
        LoginScene login = root.GetComponent<LoginScene>();
        login.publisher = Settings.Publisher;
        login.isLoginId = Settings.LoginId;
        login.isLocal = Settings.Local;
        login.isShowServer = Settings.ShowServer;
        login.isResetPatch = Settings.ResetPatch;
        login.isPatch = true;
    }
}
