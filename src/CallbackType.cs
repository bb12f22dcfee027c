/// <summary>GalleTec's pending-callback kinds; (int) of each is its listen-pack id. Where the calls register their pack
/// under one kind and their replies look it up under another -- SignIn/QuerySignIn, Notification/RefreshNotification,
/// Ad/VideoAdReward -- the two are one pack, one id.</summary>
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
    RefreshNotification = Notification,
    SignIn = 11,
    QuerySignIn = SignIn,
    InviteReward = 13,
    LoginReward = 14,
    Recall = 15,
    VideoAdReward = 16,
    Ad = VideoAdReward,
    CPMInfo = 18,
    CPMInfoViaStore = 19,
    CPMReward = 20,
    QuestInfo = 21,
    QuestReward = 22,
}
