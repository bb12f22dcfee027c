/// <summary>
/// Player resources. Gold, Diamond, Stamina, RabbitGarment and Rabbit share their numbers with
/// BpRewardType (Gold, Diamond, ActionPoint, Avatar, Rabbit), because Message_Rabbit builds reward
/// items from ResType.Rabbit/RabbitGarment; Gold 1 and EquipStone 6 are the icon numbers TravalManager
/// passes to ShowIcon. Config and server codes (1001...) map to these through GetResTypeId, and 0
/// (an unknown code) matches no member. RES_GOLD and RES_DIAMOND are the same resources as Gold and
/// Diamond.
/// </summary>
public enum ResType
{
    Gold = 1,
    Diamond = 2,
    Carrot = 3,
    Stamina = 4,
    CoreEnergy = 5,
    EquipStone = 6,
    RabbitGarment = 7,
    Rabbit = 8,
    ExchangeTicket = 9,
    EndlessKey = 10,
    RMB = 11,
    RES_GOLD = Gold,
    RES_DIAMOND = Diamond,
}
