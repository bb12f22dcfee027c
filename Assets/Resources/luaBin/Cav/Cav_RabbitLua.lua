-- The hub's rabbit window (Cav_Rabbit): pre-placed under HomelandWin's hang, opened by GameHomeland.OnRabbitEnter with
-- the rabbit to show. Panel pRabbit: the rabbit list, the chosen rabbit's name, level, state and avatars; upgrade
-- (1003), summon from pieces (1004), choose the racer (1005); an avatar row dresses (1006) or buys (1007) the avatar.
-- The replies refresh the window (RefreshCurrCanvas); closing it puts the racer back on the hub's ship.
Cav_RabbitLua = {}
local W = Cav_RabbitLua

local Message_Rabbit = luanet.import_type('Message_Rabbit')
local ResourceManager = luanet.import_type('ResourceManager')
local ConfigDataModel = luanet.import_type('ConfigDataModel')
local SpawnBase = luanet.import_type('SpawnBase')

local EVT_UPDATA, EVT_CLOSE, EVT_RENDER = 1, 2, 3    -- LuaEvtHandlerType

function W.OnCreate(canvas)
    W.canvas = canvas
    canvas:HandleUIDelegateEvt(EVT_RENDER, W.OnShow)
    canvas:HandleUIDelegateEvt(EVT_CLOSE, W.OnClose)
end

function W.OnRabbitInit()
    local panel = W.canvas:arg('Rabbit')
    W.list = panel:arg('List')
    W.name = panel:arg('Name')
    W.level = panel:arg('Level')
    W.state = panel:arg('State')
    W.avatars = panel:arg('Avatars')
    W.upgrade = panel:arg('Upgrade')
    W.summon = panel:arg('Summon')
    W.race = panel:arg('Race')
    W.upgrade:AddUIButtonEvt(W.OnUpgrade, nil)
    W.summon:AddUIButtonEvt(W.OnSummon, nil)
    W.race:AddUIButtonEvt(W.OnRace, nil)
    panel:HandleUIDelegateEvt(EVT_UPDATA, W.Refresh)
    W.inited = true
    W.Refresh()
end

-- the window's para: the rabbit to show
function W.OnShow()
    W.selected = W.canvas.Para
    W.Refresh()
end

function W.OnClose()
    GameHomeland.Ghl:RestBgShipRabbitPos()
end

local function selectedRabbit()
    local player = GameManager._Player
    if W.selected == nil then
        W.selected = player:GetOnRaceRabbitId()
    end
    return player:GetRabbit(W.selected)
end

function W.Select(id)
    W.selected = id
    GameHomeland.Ghl:SetCmrTarget(selectedRabbit().NowAvId, false)
    W.Refresh()
end

local function rabbitName(rabbit)
    return Word(rabbit.BaseProp.rabbitName)
end

local function pieces(rabbit)
    local chip = rabbit.BaseProp.rabbitChipId
    return chip, ConfigDataModel.getInstance():GetItemInfo(chip).itemAddNum
end

local function stateText(rabbit)
    if not rabbit.IsOwn then
        local _, need = pieces(rabbit)
        return Word('char_state_pieces', rabbit.Pieceses, need)
    elseif rabbit.Id == GameManager._Player:GetOnRaceRabbitId() then
        return Word('char_state_racing')
    end
    return Word('char_state_owned')
end

-- the avatars a rabbit shows (avart_is_show)
local function shownAvatars(rabbit)
    local shown = {}
    for i = 0, rabbit:GetAvNum() - 1 do
        local av = rabbit:GetAvAtIndex(i)
        if ConfigDataModel.getInstance():GetRabbitAv(av.avId).avartIsShow == 1 then
            shown[#shown + 1] = av
        end
    end
    return shown
end

local function avatarText(rabbit, av)
    local data = ConfigDataModel.getInstance():GetRabbitAv(av.avId)
    local text = Word(data.avatName)
    if av.isOwn then
        return text .. ' - ' .. (rabbit.NowAvId == av.avId and Word('avat_state_worn') or Word('char_state_owned'))
    end
    local price = data.avPriceItem
    if price.para <= 0 then
        return text
    end
    local code = ResourceManager.GetResCode(price.id)
    return text .. ' - ' .. price.para .. ' ' .. Word(ConfigDataModel.getInstance():GetItemInfo(code).itemName)
end

function W.Refresh()
    if not W.inited then
        return
    end
    local player = GameManager._Player
    local count = player:GetRabbitNum()
    W.list:SetDynamicList(count)
    for i = 0, count - 1 do
        local rabbit = player:GetRabbitAtIndex(i)
        local row = W.list:GetNode(i):GetObj('Name')
        row.Txt = rabbitName(rabbit) .. ' - ' .. stateText(rabbit)
        row:AddUIButtonEvt(W.Select, rabbit.Id)
    end

    local rabbit = selectedRabbit()
    W.name.Txt = rabbitName(rabbit)
    W.level.Txt = Word('char_level_title_1', rabbit.NowLv)
    W.state.Txt = stateText(rabbit)
    W.upgrade.Visible = rabbit.IsOwn and not rabbit.IsMaxLv
    W.summon.Visible = not rabbit.IsOwn
    W.race.Visible = rabbit.IsOwn and rabbit.Id ~= player:GetOnRaceRabbitId()

    local shown = shownAvatars(rabbit)
    W.avatars:SetDynamicList(#shown)
    for i, av in ipairs(shown) do
        local row = W.avatars:GetNode(i - 1):GetObj('Name')
        row.Txt = avatarText(rabbit, av)
        row:AddUIButtonEvt(W.OnAvatar, av.avId)
    end
end

function W.OnUpgrade()
    local rabbit = selectedRabbit()
    if ResourceManager.HaveEnoughRes(rabbit.CostType, rabbit.CostNum) then
        Message_Rabbit.SendRabbitUpgradeMessage(rabbit.Id, W.Refresh)
    end
end

function W.OnSummon()
    local rabbit = selectedRabbit()
    local chip, need = pieces(rabbit)
    if ResourceManager.HaveItemEnough(chip, need) then
        Message_Rabbit.SendRabbitPurchaseMessage(rabbit.Id, SpawnBase(chip, need), W.Select)
    end
end

function W.OnRace()
    Message_Rabbit.SendRabbitGoRaceMessage(selectedRabbit().Id)
end

-- an owned avatar is worn; another is bought at its price
function W.OnAvatar(avId)
    local rabbit = selectedRabbit()
    local av = rabbit:GetAvInfo(avId)
    if av.isOwn then
        if rabbit.NowAvId ~= avId then
            Message_Rabbit.SendRabbitDressMessage(rabbit.Id, avId)
        end
        return
    end
    local price = ConfigDataModel.getInstance():GetRabbitAv(avId).avPriceItem
    if not rabbit.IsOwn or price.para <= 0 then
        return
    end
    if ResourceManager.HaveEnoughRes(price.id, price.para) then
        Message_Rabbit.SendRabbitAvPurchaseMessage(rabbit.Id, avId, 0)
    end
end
