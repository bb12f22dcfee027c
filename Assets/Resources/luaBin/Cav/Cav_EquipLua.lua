-- The equipment window (Equip, LuaUIEquipCav), opened with the rabbit to dress. Panel pEquip: the rabbit's slots (a
-- slot's equipment comes off, 2013), the equipment owned (wear it in the first free slot, 2012; upgrade, 2011; sell,
-- 2014, the price follows as a reward list) and the pieces to forge from (2015). The replies' callbacks keep the
-- rabbit's slots (EquipInfoController and the rabbit hold the rest) and the window refreshes.
Cav_EquipLua = {}
local W = Cav_EquipLua

local EquipInfoController = luanet.import_type('EquipInfoController')
local Message_Item = luanet.import_type('Message_Item')
local ResourceManager = luanet.import_type('ResourceManager')

local EVT_UPDATA, EVT_RENDER = 1, 3         -- LuaEvtHandlerType
local GOLD = 1                              -- ResType.Gold

function W.OnCreate(canvas)
    W.canvas = canvas
    canvas:HandleUIDelegateEvt(EVT_RENDER, function() W.Refresh() end)
end

function W.OnEquipInit()
    local panel = W.canvas:arg('Equip')
    W.rabbitName = panel:arg('Rabbit')
    W.hp = panel:arg('Hp')
    W.slots = panel:arg('Slots')
    W.equips = panel:arg('Equips')
    W.forge = panel:arg('Forge')
    panel:HandleUIDelegateEvt(EVT_UPDATA, W.Refresh)
    W.inited = true
    W.Refresh()
end

local function rabbit()
    return GameManager._Player:GetRabbit(W.canvas.Para)
end

local function equipName(info)
    return Word(info.BaseProp.equipName) .. ' ' .. Word('char_level_title_1', info.NowLv)
end

function W.Refresh()
    if not W.inited then
        return
    end
    local r = rabbit()
    local ctrl = EquipInfoController.Instance
    W.rabbitName.Txt = Word(r.BaseProp.rabbitName)
    W.hp.Txt = Word('attr_1000') .. ' ' .. r:GetPropertyAtLayer(0).maxHp

    local slots = r:GetSlot()
    W.slots:SetDynamicList(slots.Length)
    for i = 0, slots.Length - 1 do
        local node = W.slots:GetNode(i)
        local slot = slots[i]
        local text = Word('equip_slot', i + 1) .. ': '
        if not slot.isUnlock then
            text = text .. Word('btn_lock')
        elseif slot.haveEquip then
            text = text .. equipName(ctrl:GetEquipInfo(slot.eInst))
        else
            text = text .. Word('equip_slot_empty')
        end
        node:GetObj('Name').Txt = text
        node:GetObj('Remove').Visible = slot.haveEquip
        node:GetObj('Remove'):AddUIButtonEvt(W.OnRemove, i)
    end

    local owned = ctrl:GetEquipOwnedData()
    W.equips:SetDynamicList(owned.Count)
    for i = 0, owned.Count - 1 do
        local info = owned[i]
        local node = W.equips:GetNode(i)
        local text = equipName(info)
        local attrs = info:GetNowAttributes()
        for j = 0, attrs.Count - 1 do
            text = text .. ' - ' .. attrs[j].name .. ' ' .. attrs[j].value
        end
        local worn = GameManager._Player:GetCurrEquipWearStatus(info.Inst)
        if worn then
            text = text .. ' - ' .. Word('avat_state_worn')
        end
        node:GetObj('Name').Txt = text
        node:GetObj('Dress').Visible = not r:GetEquipWearStatus(info.Inst)
        node:GetObj('Dress'):AddUIButtonEvt(W.OnDress, info.Inst)
        local upgrade = node:GetObj('Upgrade')
        upgrade.Visible = not info.IsMaxLv
        if not info.IsMaxLv then
            local res = info.UgrRes
            upgrade.Txt = Word('equip_upgrade', res.NeedStone, res.NeedResNum, Word(res.RType == GOLD and 'name_item_1001' or 'name_item_1002'))
        end
        upgrade:AddUIButtonEvt(W.OnUpgrade, info.Inst)
        local sell = node:GetObj('Sell')
        sell.Visible = not worn
        local price = info:GetSellPrice():GetRwdListSimple()[0]
        sell.Txt = Word('equip_sell', price.needNum, Word(price.namePath))
        sell:AddUIButtonEvt(W.OnSell, info.Inst)
    end

    local pieces = ctrl:GetEquipSplitData()
    local rows = {}
    for i = 0, pieces.Count - 1 do
        if pieces[i].EquipBase ~= nil then
            rows[#rows + 1] = pieces[i]
        end
    end
    W.forge:SetDynamicList(#rows)
    for i, split in ipairs(rows) do
        local node = W.forge:GetNode(i - 1)
        node:GetObj('Name').Txt = Word(split.EquipBase.equipName) .. ' - ' .. Word('equip_pieces', split:GetSplitWord())
        node:GetObj('Forge'):AddUIButtonEvt(W.OnForge, split.EquipId)
    end
end

-- into the rabbit's first free slot; from any rabbit that wore it
function W.OnDress(inst)
    local r = rabbit()
    local slot = r:GetMinSlotForDressed()
    Message_Item.SendDressMessage(inst, r.Id, slot, function()
        GameManager._Player:UnloadOwnedRabbitsEquip(inst)
        r:UpdateEquipSlot(slot, true, inst)
    end)
end

function W.OnRemove(slot)
    local r = rabbit()
    Message_Item.SenRemoveMessage(r.Id, slot, function() r:UpdateEquipSlot(slot, false, '') end)
end

function W.OnUpgrade(inst)
    if EquipInfoController.Instance:GetEquipInfo(inst).UgrRes.IsEnough then
        Message_Item.SendUpgradeMessage(inst, W.Refresh)
    end
end

function W.OnSell(inst)
    Message_Item.SendSellMessage(inst, W.Refresh)
end

function W.OnForge(equipId)
    if EquipInfoController.Instance:CanForgeEquip(equipId).result then
        Message_Item.SendForgeMessage(equipId, W.Refresh)
    else
        GameManager.DynamicWin:ShowTips(Word('10050'), 2)
    end
end
