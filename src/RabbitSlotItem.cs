/// <summary>
/// Tracks a slot's unlock flag and equipped instance; RemoveEquip clears both equip fields.
/// </summary>
public struct RabbitSlotItem
{
    public bool isUnlock;
    public bool haveEquip;
    public string eInst;

    public bool HaveThis(string inst)
    {
        return string.Equals(inst, eInst);
    }

    public void RemoveEquip()
    {
        haveEquip = false;
        eInst = string.Empty;
    }
}
