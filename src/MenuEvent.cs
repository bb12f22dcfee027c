/// <summary>
/// Main-menu systems by their system unlock id, which each name carries: SYS_1_RABBIT is system 1.
/// </summary>
public enum MenuEvent
{
    SYS_1_RABBIT = 1,
    SYS_3_CAKE = 3,
    SYS_8_CORE = 8,
}
