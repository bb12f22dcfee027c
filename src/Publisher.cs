// Sent to the server as loginType and kept as publisherLua: NoSDK is 0 (the default, a plain id login),
// then the channels in the order LoginScene.Login tests them.
public enum Publisher
{
    NoSDK = 0,
    Mi = 1,
    CM10086 = 2,
    QQClient = 3,
    APPSTORE_BP = 4,
    GalleTec = 5,
}
