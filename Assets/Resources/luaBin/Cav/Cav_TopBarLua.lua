-- The hub's top bar (Cav_TopBar, panel pTopBar): the player's portrait and name, stamina and currencies; the back
-- button takes the portrait's place while a window is stacked over the hub.
Cav_TopBarLua = {}
local W = Cav_TopBarLua

local EVT_UPDATA = 1    -- LuaEvtHandlerType.EvtUpdata

W.isBackground = true

function W.OnCreate(canvas)
    W.canvas = canvas
end

function W.OnTopBarInit()
    local panel = W.canvas:arg('TopBar')
    W.panel = panel
    W.player = panel:arg('Player')
    W.icon = W.player:GetComponent(luanet.ctype(UIPlayerIconItem))
    W.back = panel:arg('Back')
    W.stamina = panel:arg('Stamina')
    W.staminaTime = panel:arg('StaminaTime')
    W.gold = panel:arg('Gold')
    W.diamond = panel:arg('Diamond')
    W.icon:FirstInit()
    W.back:AddUIButtonEvt(W.OnBackClick, nil)
    panel:HandleUIDelegateEvt(EVT_UPDATA, W.Refresh)
    W.inited = true
    W.SetBackgroundView(W.isBackground)
    W.Refresh()
end

function W.Refresh()
    if not W.inited then
        return
    end
    local player = GameManager._Player
    W.gold.Txt = tostring(player:GetGold())
    W.diamond.Txt = tostring(player:GetDiamond())
    W.UpdateStamina(player:GetStamina())
end

function W.UpdateStamina(stamina)
    if not W.inited or stamina == nil then
        return
    end
    if W.showEnergy then
        -- the cores' windows show the core energy in the stamina's place
        local energy = GameManager._Player:GetEnergyInfo()
        W.stamina.Txt = tostring(energy.NowEnergy)
        W.staminaTime.Txt = energy:GetDaylyEnergyStr()
        return
    end
    W.stamina.Txt = stamina.NowPoint .. '/' .. stamina.MaxPoint
    if stamina.NowPoint < stamina.MaxPoint then
        W.staminaTime.Txt = stamina.RecoverTransforStr
    else
        W.staminaTime.Txt = ''
    end
end

function W.UpdatePlayerName()
    if W.inited then
        W.icon:UpdatePlayerName()
    end
end

function W.UpdatePlayerIcon()
    if W.inited then
        W.icon:UpdatePlayerIcon()
    end
end

-- on the hub the portrait shows; over a window the back button does
function W.SetBackgroundView(isBackground)
    W.isBackground = isBackground
    if W.inited then
        W.player.Visible = isBackground
        W.back.Visible = not isBackground
        W.back:ToggleButtonInteracable(true)
    end
end

function W.SetBackCallback(callback)
    W.backCallback = callback
end

function W.ShieldBackBtn()
    if W.inited then
        W.back:ToggleButtonInteracable(false)
    end
end

function W.OnBackClick()
    if W.backCallback ~= nil then
        W.backCallback:Invoke()
    else
        PopCanvas(1)
    end
end

function W.ChangeToEnergy()
    W.showEnergy = true
    W.Refresh()
end

function W.ChangeToDefult()
    W.showEnergy = false
    W.Refresh()
end

-- the top bar's effects (the level map hides them while it is open); the stand-in draws none
function W.HideTopBarEffect()
end

function W.ShowTopBarEffect()
end

function W.HideTopBarReal()
    W.canvas:arg('TopBar').Visible = false
end

function W.ShowTopBarReal()
    W.canvas:arg('TopBar').Visible = true
    W.Refresh()
end
