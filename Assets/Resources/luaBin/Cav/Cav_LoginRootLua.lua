-- The login window (UIRootType.LoginRoot): the login button hands the typed id to LoginScene.Login; for the App Store
-- publisher the sign-in buttons authorize through ShareSDK (ShareBP.Auth), whose answer logs the platform's user in.
local LoginScene = luanet.import_type('LoginScene')
local ShareBP = luanet.import_type('ShareBP')
local PlatformType = luanet.import_type('cn.sharesdk.unity3d.PlatformType')
local APPSTORE_BP = 4   -- Publisher.APPSTORE_BP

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
    -- the platforms that LoginScene.FinishPatch logs in again with a saved authorization
    for _, name in ipairs({ 'WeChat', 'QQ', 'SinaWeibo' }) do
        local button = panel:arg(name)
        button.Visible = GameManager.publisherLua == APPSTORE_BP
        button:AddBtnEvent(4, 0, function()
            ShareBP.getInstance():Auth(PlatformType[name])
        end)
    end
end
