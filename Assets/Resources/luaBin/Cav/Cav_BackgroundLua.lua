-- The hub's main menu (Cav_Background, panel pMain): each button enters its system through GameHomeland.Ghl.On*Enter.
-- The mail button's red dot shows while there is unread mail; the mail seen in the mail window is marked read (5012)
-- when the hub shows again.
local Message_Mail = luanet.import_type('Message_Mail')
local NotificationDelegateCenter = luanet.import_type('NotificationDelegateCenter')
local CmdMessage = luanet.import_type('CmdMessage')
local GalleTecPush = luanet.import_type('GalleTecPush')
local DalsarexEventController = luanet.import_type('DalsarexEventController')

Cav_BackgroundLua = {}
local W = Cav_BackgroundLua

local EVT_UPDATA = 1    -- LuaEvtHandlerType.EvtUpdata

local function Ghl()
    return GameHomeland.Ghl
end

-- widget name (w<Name> under pMain) -> what its click does
W.entries = {
    Level = function() Ghl():OnLevelEnter1(false, 0, nil) end,
    Endless = function() Ghl():OnEndlessEnter() end,
    Pvp = function() Ghl():OnPvpEnter() end,
    Ladder = function() Ghl():OnLadderEnter() end,
    Cake = function() Ghl():OnCakeEnter() end,
    Treasure = function() Ghl():OnTreasureMainEnter(false) end,
    Piece = function() Ghl():OnPieceMainEnter(false) end,
    Rabbit = function() Ghl():OnRabbitEnter() end,
    Equip = function() Ghl():OnEquipEnter() end,
    Core = function() Ghl():OnCoreEnter(0) end,
    Energy = function() Ghl():OnEnergyEnter() end,
    Quest = function() Ghl():OnQuestEnter() end,
    Mail = function()
        W.mailSeen = true
        Ghl():OnMailEnter()
    end,
    Friend = function() Ghl():OnFriendEnter(0) end,
    FriendAdd = function() Ghl():OnFriendEnter(1) end,
    CheckIn = function() Ghl():OnCheckEnter() end,
    QQCheckIn = function() Ghl():OnQQCheckInEnter() end,
    Lottery = function() Ghl():OnLotteryEnter() end,
    Mall = function() Ghl():OnMallEnter() end,
    Store = function() Ghl():OnStoreEnter(0) end,
    FirstRecharge = function() Ghl():OnFirstRecharge() end,
    -- the video gift on offer (SetCPMBtn): watched, the offer is asked again
    CPMGift = function()
        GalleTecPush.ShowCPMGiftAdLua(function(ok)
            if ok then
                GalleTecPush.ReSetCpmGiftInfo()
                GalleTecPush.SetCPMGiftBtn()
            end
        end)
    end,
    Vip = function() Ghl():OnVipEnter() end,
    Travel = function() Ghl():OnTravalEnter() end,
    Invite = function() Ghl():OnInviteEnter() end,
    InvtCode = function() Ghl():OnInvtCodeEnter() end,
    Rank = function() Ghl():OnRankEnter() end,
    Notice = function() Ghl():OnNoticeEnter() end,
    SetKey = function() Ghl():OnSetKeyEnter() end,
    Config = function() Ghl():OnConfigEnter() end,
}

-- a new hub (each Main scene) has new widgets: until its panel is bound, calls only keep their values
function W.OnCreate(canvas)
    W.canvas = canvas
    W.inited = false
end

function W.OnMainInit()
    local panel = W.canvas:arg('Main')
    W.panel = panel
    for name, enter in pairs(W.entries) do
        local widget = panel:arg(name)
        if widget ~= nil then
            -- the window opened is announced to the home tutorial (a window that waits for the server announces itself)
            widget:AddUIButtonEvt(function()
                enter()
                GameManager.SendCurrWndShowEvent()
            end, nil)
        end
    end
    W.firstRecharge = panel:arg('FirstRecharge')
    W.cpmGift = panel:arg('CPMGift')
    W.mailDot = panel:arg('MailDot')
    panel:HandleUIDelegateEvt(EVT_UPDATA, W.Refresh)
    -- the read mail's reply (Message_Mail.RcvReadMail) has changed the unread counts; once per notification center
    local center = NotificationDelegateCenter.getInstance()
    if HubMailReadCenter ~= center then
        HubMailReadCenter = center
        center:AddObserver(CmdMessage.getCmd(5012), function(note) Cav_BackgroundLua.Refresh() end)
    end
    W.inited = true
    W.cpmGift.Visible = W.hasCPM == true
    W.Refresh()
    -- the hub is open: the window a race result's link queued (GameHomeland.Awake runs only the level map's), else the
    -- rewards and unlocks waiting
    DalsarexEventController.FireAwakeEvent()
end

function W.Refresh()
    if not W.inited then
        return
    end
    W.firstRecharge.Visible = not GameManager._Player.flagInfo.isFirstRecharge
    if W.mailSeen and LuaCavManager.Current == nil then
        W.mailSeen = false
        Message_Mail.ReadMail()
    end
    W.mailDot.Visible = GameManager._Player:GetNoReadMail() > 0
end

-- the CPM gift offer (GalleTecPush.SetCPMGiftBtn)
function W.SetCPMBtn(hasCPM, durationSec, isFree, rewardId)
    W.hasCPM = hasCPM
    if W.inited and W.cpmGift ~= nil then
        W.cpmGift.Visible = hasCPM
    end
end

function W.CloseFirstRechargeBtn()
    if W.inited then
        W.firstRecharge.Visible = false
    end
end
