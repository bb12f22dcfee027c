-- The friends' ranking after a won level race (Cav_RaceRanking, panel pRanking), opened by the first result layer
-- (RaceResultWinFirstPanel.ShowRaceRanking) when the player has passed a friend: para {Self, Friend, Script,
-- LevelID}, Self and Friend RankLevelInfo. OK closes it (in the race, without the hub's window stack: the pop container
-- closes too) and shows the result's second layer (module 1).
Cav_RaceRankingLua = {}
local W = Cav_RaceRankingLua

local EVT_RENDER = 3    -- LuaEvtHandlerType.EvtRender
local GameManager = luanet.import_type('GameManager')

function W.OnCreate(canvas)
    W.canvas = canvas
end

function W.OnRankingInit()
    local panel = W.canvas:arg('Ranking')
    W.Title = panel:arg('Title')
    W.Self = panel:arg('Self')
    W.Friend = panel:arg('Friend')
    panel:arg('Ok'):AddUIButtonEvt(W.OnOk, nil)
    W.canvas:HandleUIDelegateEvt(EVT_RENDER, W.Refresh)
    W.inited = true
    W.Refresh()
end

local function Line(info)
    return info.rankNo .. '. ' .. info.playerName .. '  ' .. info.score
end

function W.Refresh()
    if not W.inited then
        return
    end
    local para = W.canvas.Para
    W.Title.Txt = 'You passed ' .. para:get_Item('Friend').playerName .. '!'
    W.Self.Txt = Line(para:get_Item('Self'))
    W.Friend.Txt = Line(para:get_Item('Friend'))
end

function W.OnOk()
    local script = W.canvas.Para:get_Item('Script')
    LuaCavManager.RemoveCavNode(UIRootType.RaceRanking)
    GameManager.PopWin:Close(false)
    script:OnModuleToggle(1, true)
end
