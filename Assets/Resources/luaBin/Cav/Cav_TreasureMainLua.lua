-- The treasure spaces (Cav_TreasureMain, panel pMain), opened by TreasureMain 3028 (TreasureSpaceManager.InitTSData):
-- the stamina a run costs and, per space (gold, energy, box), its runs left today and best score, or that it is shut.
-- A space's button chooses it (TreasureSpaceManager.SetCurType) and opens its ready view (TreasureReady, TreasureView)
-- with a parameter, so that the ready view's back button comes back here.
Cav_TreasureMainLua = {}
local W = Cav_TreasureMainLua

local TreasureSpaceManager = luanet.import_type('TreasureSpaceManager')
local pushCavNode = luanet.get_method_bysig(LuaCavManager, 'PushCavNode', 'UIRootType', 'System.Object')

local EVT_UPDATA, EVT_RENDER = 1, 3     -- LuaEvtHandlerType
local SPACES = { 'Gold', 'Energy', 'Box' }  -- TreasureSpaceType 1, 2, 3

function W.OnCreate(canvas)
    W.canvas = canvas
    canvas:HandleUIDelegateEvt(EVT_RENDER, function() W.Refresh() end)
end

function W.OnMainInit()
    local panel = W.canvas:arg('Main')
    W.ap = panel:arg('Ap')
    W.spaces = {}
    for i, name in ipairs(SPACES) do
        W.spaces[i] = { runs = panel:arg(name .. 'Runs'), best = panel:arg(name .. 'Best') }
        panel:arg(name):AddUIButtonEvt(W.OnSpace, i)
    end
    panel:HandleUIDelegateEvt(EVT_UPDATA, W.Refresh)
    W.inited = true
    W.Refresh()
end

local function info(mgr, space)
    if space == 1 then
        return mgr.treasureGoldInfo
    elseif space == 2 then
        return mgr.treasureEnergyInfo
    end
    return mgr.treasureBoxInfo
end

function W.Refresh()
    if not W.inited then
        return
    end
    local mgr = TreasureSpaceManager.getInstance()
    W.ap.Txt = Word('treasure_ap', mgr.treasureGoldInfo.ap)
    for i, space in ipairs(W.spaces) do
        local it = info(mgr, i)
        if it.isUnlock then
            space.runs.Txt = Word('resource_title_5') .. it.remainCount
            space.best.Txt = Word('tip_history_best') .. ' ' .. it.bestScore
        else
            space.runs.Txt = Word('treasure_shut')
            space.best.Txt = ''
        end
    end
end

function W.OnSpace(space)
    local mgr = TreasureSpaceManager.getInstance()
    if not info(mgr, space).isUnlock then
        return
    end
    mgr:SetCurType(space)
    pushCavNode(UIRootType.TreasureReady, space)
end
