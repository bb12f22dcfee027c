-- The store (Cav_Store, panel pStore): the packages of storeData by store type (bought with gold or diamonds through
-- Message_Game.SendStorePurchase, 6200) and the diamond list (tab 3: Message_Game.SendDiamondListMsg, 2001, bought with
-- real money through Message_Game.SendRMBPayMsg, the publisher's pay route). The tab comes with the canvas (its Para).
local ConfigDataModel = luanet.import_type('ConfigDataModel')
local ResourceManager = luanet.import_type('ResourceManager')
local Message_Game = luanet.import_type('Message_Game')

Cav_StoreLua = {}
local W = Cav_StoreLua

local EVT_UPDATA, EVT_RENDER = 1, 3    -- LuaEvtHandlerType
local DIAMOND_TAB = 3                  -- FirstRechargeExcute.shopDiamondId
local SPECIAL_ID = 999                 -- the head entry both lists get (no goods of its own)
local ROWS = 5

function W.OnCreate(canvas)
    W.canvas = canvas
end

function W.OnStoreInit()
    local panel = W.canvas:arg('Store')
    W.title = panel:arg('Title')
    W.rows = {}
    for i = 1, ROWS do
        W.rows[i] = panel:arg('Row' .. i)
    end
    for _, tab in ipairs({ 0, 1, DIAMOND_TAB }) do
        panel:arg('Tab' .. tab):AddUIButtonEvt(W.ShowTab, tab)
    end
    panel:HandleUIDelegateEvt(EVT_UPDATA, function() W.ShowTab(W.tab) end)
    W.canvas:HandleUIDelegateEvt(EVT_RENDER, W.Open)
    W.inited = true
    W.Open()
end

-- each time the store opens: the tab it was opened with
function W.Open()
    if W.inited then
        W.ShowTab(tonumber(tostring(W.canvas.Para)) or 0)
    end
end

local function word(id)
    return ConfigDataModel.getInstance():GetBpWordById(id)
end

local function showRows(goods)
    for i = 1, ROWS do
        local good = goods[i]
        W.rows[i].Visible = good ~= nil
        if good ~= nil then
            W.rows[i].Txt = good.text
            W.rows[i]:AddUIButtonEvt(good.buy, nil)
        end
    end
end

function W.ShowTab(tab)
    W.tab = tab
    if tab == DIAMOND_TAB then
        W.title.Txt = 'Diamonds'
        showRows({})
        Message_Game.SendDiamondListMsg(W.ShowDiamonds)
        return
    end
    W.title.Txt = tab == 0 and 'Gold' or 'Items'
    local config = ConfigDataModel.getInstance()
    local goods = {}
    local list = config:GetSotreList(tab)
    for i = 0, list.Count - 1 do
        local store = list:get_Item(i)
        if store.storeId ~= SPECIAL_ID then
            local reward = ResourceManager.PackRewardBasePara(ResourceManager.GetRewardFormatItemSimple(store.storeItem))
            local priceCode = tonumber(string.match(store.storeItemPrice, '^(%d+)_'))
            goods[#goods + 1] = {
                text = word(reward.namePath) .. ' x' .. reward.needNum .. '  ' .. store.price.para .. ' ' .. word(config:GetItemInfo(priceCode).itemName),
                buy = function()
                    if ResourceManager.HaveEnoughRes(store.price.id, store.price.para) then
                        Message_Game.SendStorePurchase(store.storeId)
                    end
                end,
            }
        end
    end
    showRows(goods)
end

-- the 2001 reply (GameManager._Player.DiamondStoreList)
function W.ShowDiamonds()
    if W.tab ~= DIAMOND_TAB then
        return
    end
    local goods = {}
    local list = GameManager._Player.DiamondStoreList
    for i = 0, list.Count - 1 do
        local d = list:get_Item(i)
        if d.payId ~= SPECIAL_ID then
            goods[#goods + 1] = {
                text = d.diamondReceiveNum .. ' (+' .. d.diamondFreeNum .. ') ' .. word('name_item_1002') .. '  ' .. d.rmb .. ' yuan',
                buy = function()
                    Message_Game.SendRMBPayMsg(tostring(d.payId), d.payMoneyCode, d.rmb, d.diamondReceiveNum)
                end,
            }
        end
    end
    showRows(goods)
end
