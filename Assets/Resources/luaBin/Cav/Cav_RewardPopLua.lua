-- The reward popup (Cav_RewardPop, panel pReward): its para is a LuaRewardInfo (title and reward collection) that
-- DalsarexEventController queued; OK asks for the next one (FireRewardEvent hands it to Show, or closes the popup).
Cav_RewardPopLua = {}
local W = Cav_RewardPopLua

local EVT_RENDER = 3    -- LuaEvtHandlerType.EvtRender
local ConfigDataModel = luanet.import_type('ConfigDataModel')
local DalsarexEventController = luanet.import_type('DalsarexEventController')

function W.OnCreate(canvas)
    W.canvas = canvas
end

function W.OnRewardInit()
    local panel = W.canvas:arg('Reward')
    W.title = panel:arg('Title')
    W.rewards = panel:arg('Rewards')
    panel:arg('Ok'):AddUIButtonEvt(W.OnOk, nil)
    W.canvas:HandleUIDelegateEvt(EVT_RENDER, function() W.Show(W.canvas.Para) end)
    W.inited = true
    W.Show(W.canvas.Para)
end

function W.Show(info)
    if not W.inited or info == nil then
        return
    end
    W.title.Txt = info.tittle or ''
    local lines = {}
    if info.collection ~= nil then
        local list = info.collection:GetRwdList()
        for i = 0, list.Count - 1 do
            local r = list[i]
            lines[#lines + 1] = ConfigDataModel.getInstance():GetBpWordById(r.namePath) .. ' x' .. r.needNum
        end
    end
    W.rewards.Txt = table.concat(lines, '\n')
end

function W.OnOk()
    DalsarexEventController.FireRewardEvent(W.Show)
end
