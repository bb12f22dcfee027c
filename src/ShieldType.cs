/// <summary>
/// Kind of shield buff, cast from the buff value of a Shield rule buff. Normal shields absorb hits.
/// </summary>
public enum ShieldType
{
    Normal = 0,
    HitProtect = 1,
    RabbitSkill2 = 2,
}
