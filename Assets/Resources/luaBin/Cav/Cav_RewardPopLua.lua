-- The reward popup (UIRootType.RewardPop, queued by DalsarexEventController.AddRewardInfoToPlan): the title and the
-- rewards of the LuaRewardInfo it was pushed with; Close shows the next queued reward or closes the popup.
local DalsarexEventController = luanet.import_type('DalsarexEventController')
local ExtensionFunction = luanet.import_type('ExtensionFunction')

Cav_RewardPopLua = {}
local W = Cav_RewardPopLua

local EVT_RENDER = 3    -- LuaEvtHandlerType.EvtRender

function W.OnCreate(canvas)
    W.canvas = canvas
    canvas:HandleUIDelegateEvt(EVT_RENDER, W.Render)
end

function W.OnRewardPopInit()
    local panel = W.canvas:arg('RewardPop')
    W.title = panel:arg('Title')
    W.items = panel:arg('Items')
    panel:arg('Close'):AddUIButtonEvt(W.OnClose, nil)
    W.inited = true
    W.Render()
end

-- each show: the reward the popup was pushed with
function W.Render()
    if W.inited and W.canvas.Para ~= nil then
        W.Show(W.canvas.Para)
    end
end

function W.Show(info)
    W.title.Txt = info.tittle or ''
    local lines = {}
    if info.collection ~= nil then
        local list = info.collection:GetRwdListSimple()
        for i = 0, list.Count - 1 do
            local r = list[i]
            lines[#lines + 1] = ExtensionFunction.GetLanguage(r.namePath) .. ' x' .. r.needNum
        end
    end
    W.items.Txt = table.concat(lines, '\n')
end

function W.OnClose()
    DalsarexEventController.FireRewardEvent(W.Show)
end
