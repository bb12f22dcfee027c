-- The reward window (RewardPop, a pop window): DalsarexEventController queues a LuaRewardInfo per reward and pushes
-- the window with the first; it shows the title and the rewards (or the equipment / core won). OK asks for the next
-- queued reward (FireRewardEvent calls Show with it) or, with none left, closes the window.
Cav_RewardPopLua = {}
local W = Cav_RewardPopLua

local DalsarexEventController = luanet.import_type('DalsarexEventController')
local ConfigDataModel = luanet.import_type('ConfigDataModel')

local EVT_RENDER = 3                        -- LuaEvtHandlerType.EvtRender
local OTHER, EQUIP, CORE = 0, 1, 2          -- RewardLuaType

function W.OnCreate(canvas)
    W.canvas = canvas
    canvas:HandleUIDelegateEvt(EVT_RENDER, function() W.Show(canvas.Para) end)
end

function W.OnRewardPopInit()
    local panel = W.canvas:arg('RewardPop')
    W.title = panel:arg('Title')
    W.list = panel:arg('List')
    panel:arg('Ok'):AddUIButtonEvt(function() DalsarexEventController.FireRewardEvent(W.Show) end, nil)
    W.inited = true
    W.Show(W.info)
end

-- info: a LuaRewardInfo
function W.Show(info)
    W.info = info
    if not W.inited or info == nil then
        return
    end
    local lines = {}
    local kind = Convert.ToInt32(info.type)
    if kind == EQUIP then
        lines[1] = Word(ConfigDataModel.getInstance():GetEquipinfo(info.equipId).equipName)
    elseif kind == CORE then
        lines[1] = Word(ConfigDataModel.getInstance():GetCoreBaseInfo(info.coreId).coreName)
    else
        local rewards = info.collection:GetRwdList()
        for i = 0, rewards.Count - 1 do
            lines[#lines + 1] = Word(rewards[i].namePath) .. ' x' .. rewards[i].needNum
        end
    end
    W.title.Txt = info.tittle or ''
    W.list:SetDynamicList(#lines)
    for i, line in ipairs(lines) do
        W.list:GetNode(i - 1):GetObj('Name').Txt = line
    end
end
