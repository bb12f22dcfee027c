/// <summary>
/// LoginButtonType and LoginOption end with Num equal to their real member counts, 4 and 3;
/// LoginSubType and LastLoginState run from 0.
/// </summary>
public enum LoginButtonType
{
    Login = 0,
    Register = 1,
    OneKey = 2,
    Quite = 3,
    Num = 4,
}

public enum LoginOption
{
    Menu = 0,
    Login = 1,
    Resister = 2,
    Num = 3,
}

public enum LoginSubType
{
    None = 0,
    Device = 1,
    Wechat = 2,
    QQ = 3,
    SinaWeibo = 4,
}

public enum LastLoginState
{
    OnLine = 0,
    Hours = 1,
    OneDay = 2,
    TwoDay = 3,
    ThreeDay = 4,
    FourDay = 5,
    FiveDay = 6,
}
