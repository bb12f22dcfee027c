-- Global.lua: the Lua portal. GameManager.Awake runs this file and calls GameInit; LuaCmdSender.SendLuaCommander
-- calls the LuaCmdType commands below by name. The home canvases' scripts (luaBin/Cav/Cav_<Type>Lua.lua) are loaded
-- by their LuaUICanvas and use the C# types imported here.

GameManager = luanet.import_type('GameManager')
GameHomeland = luanet.import_type('GameHomeland')
LuaCavManager = luanet.import_type('LuaCavManager')
GuideEventSender = luanet.import_type('GuideEventSender')
UIRootType = luanet.import_type('UIRootType')
UIPlayerIconItem = luanet.import_type('UIPlayerIconItem')
Convert = luanet.import_type('System.Convert')
ExtensionFunction = luanet.import_type('ExtensionFunction')

-- LuaCavManager.PopCavNode(int removeCounter): the back button's default action
local popCavNode = luanet.get_method_bysig(LuaCavManager, 'PopCavNode', 'System.Int32')

function PopCanvas(count)
    popCavNode(count or 1)
end

-- the word of a language id, its {0}, {1}, ... filled in order
function Word(id, ...)
    local text = ExtensionFunction.GetLanguage(id)
    if select('#', ...) > 0 then
        return string.format((text:gsub('{%d}', '%%s')), ...)
    end
    return text
end

-- the window table of a home canvas by UIRootType value, filled in GameInit
local homeWindows = {}

function GameInit()
    homeWindows[Convert.ToInt32(UIRootType.TopBar)] = 'Cav_TopBarLua'
end

-- calls Cav_<Type>Lua.<func>(...) when that window's script is loaded
local function callWindow(wnd, func, ...)
    local t = _G[wnd]
    if t ~= nil and t[func] ~= nil then
        return t[func](...)
    end
end

-- a system (mode or function) opens: the hub shows its entry, then the guide hears that the unlock effect is over
function TriggerModelUnlockEffect(systemId)
    LuaCavManager.OnBGRefresh()
    GuideEventSender.SendSystemUnlockEvt(systemId)
end

function TriggerFunctionUnlockEffect(systemId)
    LuaCavManager.OnBGRefresh()
    GuideEventSender.SendSystemUnlockEvt(systemId)
end

-- stamina spent on a race start: the top bar's counter follows once the effect ends
function TriggerStaminaEffect(position)
end

function EndStaminaEffect(position)
    callWindow('Cav_TopBarLua', 'UpdateStamina', GameManager._Player:GetStamina())
end

function TickBgStamina(stamina)
    callWindow('Cav_TopBarLua', 'UpdateStamina', stamina)
end

-- isBackground: the hub is showing (no window stacked over it)
function ToggleBackgroundViewStatus(rootType, isBackground)
    local wnd = homeWindows[rootType]
    if wnd ~= nil then
        callWindow(wnd, 'SetBackgroundView', isBackground)
    end
end

function ShieldBackBtn()
    callWindow('Cav_TopBarLua', 'ShieldBackBtn')
end

-- a guide looks for a widget of a Lua window: the widget is handed to the guide's arrow
function SearchWidget(canvas, panelName, widgetName)
    local panel = canvas:arg(panelName)
    if panel == nil then
        return
    end
    local widget = panel:arg(widgetName)
    if widget ~= nil then
        GuideEventSender.SendGuideWidgetSettleEvt(widget.transform)
    end
end

-- no C# caller sends these two
function TriggerSkillEffect(...)
end

function TriggerEquipEffect(...)
end

-- callback: a UnityAction the top bar's back button runs instead of closing the top window
function SetBackBtnCallback(callback)
    callWindow('Cav_TopBarLua', 'SetBackCallback', callback)
end

function SetBackBtnDefault()
    callWindow('Cav_TopBarLua', 'SetBackCallback', nil)
end

-- no C# caller sends these two
function TriggerCoreCamera(...)
end

function StopCoreCamera(...)
end

function UpdatePlayerName()
    callWindow('Cav_TopBarLua', 'UpdatePlayerName')
end

function UpdatePlayerIcon()
    callWindow('Cav_TopBarLua', 'UpdatePlayerIcon')
end

function HideTopBar()
    callWindow('Cav_TopBarLua', 'HideTopBarReal')
end

function ShowTopBar()
    callWindow('Cav_TopBarLua', 'ShowTopBarReal')
end
