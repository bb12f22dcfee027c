/// <summary>
/// A Shield rule buff. A Normal shield absorbs one hit; HitProtect and RabbitSkill2 only make the
/// racer immune while they last.
/// </summary>
public class ShieldBuff : BuffTask
{
    public ShieldType shieldType;
    public bool isBlink;
}
