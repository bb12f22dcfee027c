/// <summary>
/// System unlock ids as plain ints, for SystemInfoManager.IsSystemOpenStatus(int); CORE is system 8,
/// as in MenuEvent.SYS_8_CORE.
/// </summary>
public static class SystemType
{
    public const int CORE = 8;
}
