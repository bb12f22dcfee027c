-- The core pop window (PopCore, a pop window), opened by CoreView with a core id and a mode: 1 to upgrade it, 2 after
-- it evolved. It shows the core's level, stars and max nitro (now and at the next level); upgrade (8101), wear
-- (8102), forge from pieces (8105). The replies refresh it; the cores window refreshes as it closes.
Cav_PopCoreLua = {}
local W = Cav_PopCoreLua

local NitroCoreInfoController = luanet.import_type('NitroCoreInfoController')
local Message_Core = luanet.import_type('Message_Core')
local ResourceManager = luanet.import_type('ResourceManager')

local EVT_UPDATA, EVT_RENDER = 1, 3         -- LuaEvtHandlerType
local GOLD = 1                              -- ResType.Gold
local EVOLVED = 2

function W.OnCreate(canvas)
    W.canvas = canvas
    canvas:HandleUIDelegateEvt(EVT_RENDER, function() W.Refresh() end)
end

function W.OnPopCoreInit()
    local panel = W.canvas:arg('PopCore')
    W.title = panel:arg('Title')
    W.name = panel:arg('Name')
    W.level = panel:arg('Level')
    W.stars = panel:arg('Stars')
    W.nitro = panel:arg('Nitro')
    W.upgrade = panel:arg('Upgrade')
    W.wear = panel:arg('Wear')
    W.forge = panel:arg('Forge')
    W.upgrade:AddUIButtonEvt(W.OnUpgrade, nil)
    W.wear:AddUIButtonEvt(W.OnWear, nil)
    W.forge:AddUIButtonEvt(W.OnForge, nil)
    panel:arg('Close'):AddUIButtonEvt(function() PopCanvas(1) end, nil)
    panel:HandleUIDelegateEvt(EVT_UPDATA, W.Refresh)
    W.inited = true
    W.Refresh()
end

local function core()
    return NitroCoreInfoController.Instance:GetCoreInfo(W.canvas.Para)
end

function W.Refresh()
    if not W.inited then
        return
    end
    local c = core()
    local name = Word(c.BaseInfo.coreName)
    W.title.Txt = W.canvas.UIParam == EVOLVED and Word('core_evolved', name) or name
    W.name.Txt = name
    W.level.Txt = Word('char_level_title_1', c.NowLevel)
    W.stars.Txt = Word('core_stars', c.NowStar, c.MaxStarNum)
    local nitro = Word('attr_1007') .. ' ' .. c.NowProperty.maxNitro
    if c.IsHas and not c.IsMaxLevel then
        nitro = nitro .. ' -> ' .. c.NextLerpProperty.maxNitro
    end
    W.nitro.Txt = nitro
    W.upgrade.Visible = c.IsHas and not c.IsMaxLevel
    W.upgrade.Txt = Word('core_upgrade', c.UpgradeCost)
    W.wear.Visible = c.IsHas and not c.IsWearedCore
    W.forge.Visible = c.CanSummon
end

function W.OnUpgrade()
    local c = core()
    if ResourceManager.HaveEnoughRes(GOLD, c.UpgradeCost) then
        Message_Core.SendNitroUpgradeMessage(c.Id, W.Refresh)
    end
end

function W.OnWear()
    Message_Core.SendNitroWearMessage(core().Id)
end

function W.OnForge()
    Message_Core.SendNitroForgeMessage(core().Id)
end
