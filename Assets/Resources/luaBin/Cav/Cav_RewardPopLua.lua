-- The reward pop-up (Cav_RewardPop): shows a LuaRewardInfo (its title and rewards, or the equipment / core got); OK
-- asks DalsarexEventController for the next reward waiting, which closes the pop-up once none is left.
local ConfigDataModel = luanet.import_type('ConfigDataModel')
local DalsarexEventController = luanet.import_type('DalsarexEventController')

Cav_RewardPopLua = {}
local W = Cav_RewardPopLua

local EVT_RENDER = 3    -- LuaEvtHandlerType.EvtRender
local REWARD_EQUIP, REWARD_CORE = 1, 2    -- RewardLuaType

function W.OnCreate(canvas)
    W.canvas = canvas
end

function W.OnRewardPopInit()
    local panel = W.canvas:arg('RewardPop')
    W.title = panel:arg('Title')
    W.items = panel:arg('Items')
    panel:arg('Ok'):AddUIButtonEvt(W.OnOk, nil)
    W.canvas:HandleUIDelegateEvt(EVT_RENDER, function() W.Show(W.canvas.Para) end)
    W.inited = true
    W.Show(W.canvas.Para)
end

local function word(id)
    return ConfigDataModel.getInstance():GetBpWordById(id)
end

function W.Show(info)
    if not W.inited or info == nil then
        return
    end
    local config = ConfigDataModel.getInstance()
    local kind = info:GetType()
    local lines = {}
    if kind == REWARD_EQUIP then
        lines[1] = word(config:GetEquipinfo(info.equipId).equipName)
    elseif kind == REWARD_CORE then
        lines[1] = word(config:GetCoreBaseInfo(info.coreId).coreName)
    else
        local list = info.collection:GetRwdListSimple()
        for i = 0, list.Count - 1 do
            local reward = list:get_Item(i)
            lines[#lines + 1] = word(reward.namePath) .. ' x' .. reward.needNum
        end
    end
    W.title.Txt = info.tittle or ''
    W.items.Txt = table.concat(lines, '\n')
end

function W.OnOk()
    DalsarexEventController.FireRewardEvent(W.Show)
end
