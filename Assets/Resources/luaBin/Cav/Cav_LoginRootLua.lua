-- The login window (UIRootType.LoginRoot): the login button hands the typed id to LoginScene.Login.
local LoginScene = luanet.import_type('LoginScene')

Cav_LoginRootLua = {}

function Cav_LoginRootLua.OnCreate(cav)
    Cav_LoginRootLua.cav = cav
end

function Cav_LoginRootLua.OnLoginInit()
    local panel = Cav_LoginRootLua.cav:arg('Login')
    local id = panel:arg('Id')
    -- 4 = EventTriggerType.PointerClick, 0 = add the handler
    panel:arg('Login'):AddBtnEvent(4, 0, function()
        LoginScene.getInstance():Login(id.InputTxt)
    end)
end
