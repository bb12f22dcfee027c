/// <summary>
/// States of the showcase rabbit's animator (PlayerControllerSimple), written to the same playerState
/// parameter as PlayerState. Shared states keep PlayerState's numbers (Landing is Landing1 and Stay is
/// Landing2); the two showcase-only nitro acts follow the end of the race table.
/// </summary>
public enum PlayerSubState
{
    Idle = 0,
    Running = 2,
    NitroCore01 = 7,
    Landing = 36,
    Stay = 37,
    ReadyDashActNitroCore04 = 42,
    NitroEquip = 43,
}
