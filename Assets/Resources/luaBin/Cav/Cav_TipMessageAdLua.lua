-- The treasure's ad offer (Cav_TipMessageAd, panel pAd), opened by the ready view (TreasureView) on Go while a start
-- item is not picked and the item video offer is open: para {StartItems, _curInfo}. "Video" plays the offer's video
-- (GalleTecPush.ShowVideoAdLua); rewarded, the first start item not picked is bought and the run entered
-- (RaceStartItem.AdSendBuy), else the run is entered without it, as "Go" does.
Cav_TipMessageAdLua = {}
local W = Cav_TipMessageAdLua

local GalleTecPush = luanet.import_type('GalleTecPush')
local AdType = luanet.import_type('AdType')
local RaceType = luanet.import_type('RaceType')
local Message_Level = luanet.import_type('Message_Level')
local popCavNode = luanet.get_method_bysig(LuaCavManager, 'PopCavNode', 'UIRootType', 'System.Action')

local GIFT_ENDLESS = 5      -- GalleTecPush.CpmActType.GiftEndless: the offer TreasureView checks

function W.OnCreate(canvas)
    W.canvas = canvas
end

function W.OnAdInit()
    local panel = W.canvas:arg('Ad')
    panel:arg('Text').Txt = Word('tw_2')
    panel:arg('Video'):AddUIButtonEvt(W.OnVideo, nil)
    panel:arg('Go'):AddUIButtonEvt(function() W.Enter(W.Close()) end, nil)
end

-- closes the offer; returns its start items and the treasure space
function W.Close()
    local para = W.canvas.Para
    popCavNode(UIRootType.TipMessageAd, nil)
    return para:get_Item('_curInfo'), para:get_Item('StartItems')
end

function W.Enter(info)
    Message_Level.SendLevelEnterMessage(Convert.ToInt32(info.tsType), RaceType.Treasure, 0)
end

function W.OnVideo()
    local info, items = W.Close()
    GalleTecPush.ShowVideoAdLua(AdType.Item, GalleTecPush.CpmRewardId[GIFT_ENDLESS], function(ok)
        for i = 0, items.Count - 1 do
            local item = items[i]
            if ok and item.Info ~= nil and not item.IsChoosen then
                item:AdSendBuy(info)
                return
            end
        end
        W.Enter(info)
    end)
end
