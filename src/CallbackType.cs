/// <summary>GalleTec's pending-callback kinds; (int) of each is its listen-pack id. The sign-in calls register their
/// pack as SignIn and their replies look it up as QuerySignIn: one pack, one id.</summary>
public enum CallbackType
{
    GalletecAuth = 0,
    FBAuth = 1,
    Share = 2,
    AppRequest = 3,
    QueryAppRequests = 4,
    CompleteAppRequests = 5,
    Friends = 6,
    Purchase = 7,
    IOSIAPInit = 8,
    Notification = 9,
    RefreshNotification = 10,
    SignIn = 11,
    QuerySignIn = SignIn,
    InviteReward = 13,
    LoginReward = 14,
    Recall = 15,
    VideoAdReward = 16,
    Ad = 17,
    CPMInfo = 18,
    CPMInfoViaStore = 19,
    CPMReward = 20,
    QuestInfo = 21,
    QuestReward = 22,
}
