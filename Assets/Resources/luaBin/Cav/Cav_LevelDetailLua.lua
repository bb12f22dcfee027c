-- A level's detail (Cav_LevelDetail, panel pDetail), opened from the Level window when the rabbit reaches a point
-- (MainScene.FinishRabbitAct: para {chapterId, levelId}) or from an island brief (para levelId): the level's name,
-- stars, targets, cost, attempts and sweeps left; race, sweep, reset the attempts, close.
Cav_LevelDetailLua = {}
local W = Cav_LevelDetailLua

local EVT_UPDATA = 1    -- LuaEvtHandlerType.EvtUpdata
local EVT_RENDER = 3    -- LuaEvtHandlerType.EvtRender
local LevelInfoController = luanet.import_type('LevelInfoController')
local ConfigDataModel = luanet.import_type('ConfigDataModel')
local Message_Level = luanet.import_type('Message_Level')
local ResourceManager = luanet.import_type('ResourceManager')
local UILevelMapExcute = luanet.import_type('UILevelMapExcute')
local MainScene = luanet.import_type('MainScene')
local STAMINA = luanet.import_type('ResType').Stamina
local popCavNode = luanet.get_method_bysig(LuaCavManager, 'PopCavNode', 'UIRootType', 'System.Action')

function W.OnCreate(canvas)
    W.canvas = canvas
end

function W.OnDetailInit()
    local panel = W.canvas:arg('Detail')
    W.panel = panel
    for _, name in ipairs({ 'Name', 'Stars', 'Target1', 'Target2', 'Target3', 'Cost', 'Attempts', 'Sweeps' }) do
        W[name] = panel:arg(name)
    end
    panel:arg('Race'):AddUIButtonEvt(W.OnRace, nil)
    W.SweepOnce, W.SweepAll = panel:arg('Sweep'), panel:arg('SweepAll')
    W.SweepOnce:AddUIButtonEvt(W.OnSweep, 1)
    W.SweepAll:AddUIButtonEvt(W.OnSweep, 0)
    panel:arg('Reset'):AddUIButtonEvt(W.OnReset, nil)
    panel:arg('Close'):AddUIButtonEvt(W.OnClose, nil)
    W.canvas:HandleUIDelegateEvt(EVT_RENDER, W.Refresh)
    panel:HandleUIDelegateEvt(EVT_UPDATA, W.Refresh)
    W.inited = true
    W.Refresh()
end

-- the level the window was opened for
function W.LevelId()
    local para = W.canvas.Para
    if type(para) == 'number' then
        return para
    end
    return para:GetValue(1)
end

function W.Refresh()
    if not W.inited then
        return
    end
    local info = LevelInfoController.Instance:GetLevelInfo(W.LevelId())
    local base = info.levelBase
    W.Name.Txt = ConfigDataModel.getInstance():GetBpWordById(base.levelName)
    W.Stars.Txt = 'Stars ' .. info.NowStar .. '/3'
    W.Target1.Txt = info:GetOneTargetDesc()
    W.Target2.Txt = info:GetTwoTargetDesc()
    W.Target3.Txt = info:GetThreeTargetDesc()
    W.Cost.Txt = 'Stamina ' .. info.StaminaCost
    W.Attempts.Txt = 'Attempts ' .. info.ChanllageTimeLeft .. '/' .. base.levelNumber
    W.Sweeps.Txt = 'Sweeps ' .. info.WipeOutCount
    -- sweeps are offered while some are left (a level has them once it has three stars)
    W.SweepOnce.Visible = info.WipeOutCount > 0
    W.SweepAll.Visible = info.WipeOutCount > 0
end

function W.OnRace()
    local info = LevelInfoController.Instance:GetLevelInfo(W.LevelId())
    if ResourceManager.HaveEnoughRes(STAMINA, info.StaminaCost) then
        Message_Level.DisposeLevelEnterRequest(W.LevelId())
    end
end

-- times 0: every sweep left today
function W.OnSweep(times)
    local info = LevelInfoController.Instance:GetLevelInfo(W.LevelId())
    if times == 0 then
        times = info.WipeOutCount
    end
    if ResourceManager.HaveEnoughRes(STAMINA, info.StaminaCost * times) then
        Message_Level.SendLevelSweepMessage(W.LevelId(), times)
    end
end

function W.OnReset()
    Message_Level.SendLevelChallengeTimeReset(W.LevelId())
end

function W.OnClose()
    popCavNode(UIRootType.LevelDetail, nil)
    UILevelMapExcute.getInstance():Show4LevelDetail()
    MainScene.getInstance():ResetLevelSceneCam()
end
