/*
 * Reward kinds numbered 0 to 19 with no gap, None at 0 and EndlessKey last, each value written out
 * explicitly.
 */
using UnityEngine;


    public enum BpRewardType
    {
        None = 0,
        Gold = 1,
        Diamond = 2,
        Exp = 3,
        ActionPoint = 4,
        Item = 5,
        Equip = 6,
        Avatar = 7,
        Rabbit = 8,
        Carrot = 9,
        StartItem = 10,
        EquipSplit = 11,
        Gift = 12,
        NitroCore = 13,
        EquipStone = 14,
        Energy = 15,
        ExchangeTicket = 16,
        VipShip = 17,
        VirtualReward = 18,
        EndlessKey=19,
    }
