/// <summary>
/// The category byte of each entry in the server's unlock push; 0 matches no member.
/// </summary>
public enum UnlockServerType
{
    Rabbit = 1,
    EquipSlot = 2,
    Level = 3,
    LadderShopItem = 4,
    RabbitSkill = 5,
    System = 6,
}
