/// <summary>
/// Game_Login is 0, the value a default GameStateType takes.
/// </summary>
public enum GameStateType
{
    /// <summary>
    /// No state: never a scene of its own, and outside the 0-5 range that Lua passes to ChangeScene
    /// </summary>
    Game_Null = -1,
    Game_Login = 0,
    /// <summary>
    /// The login scene under its short name (the same state as Game_Login)
    /// </summary>
    Login = Game_Login,
    Game_Loading = 1,
    Create_Player = 2,
    Game_Homeland = 3,
    GameFight = 4,
    Game_QQLoading = 5,
}

public enum GameBuildingState
{
    Normal = 0,
    Upgrade = 1,
}
