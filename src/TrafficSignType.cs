/// <summary>
/// Which warning a spawned traffic sign shows (sent with its "Show" message).
/// </summary>
public enum TrafficSignType
{
    LAVA = 0,
    CURVE = 1,
    BARREL = 2,
    TURNON = 3,
}
