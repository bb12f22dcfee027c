/// <summary>
/// Game_Login is 0, the value a default GameStateType takes.
/// </summary>
public enum GameStateType
{
    Game_Login = 0,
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
