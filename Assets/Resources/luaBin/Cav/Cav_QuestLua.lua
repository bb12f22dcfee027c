-- The quest window (Quest, panel pQuest a LuaUIQuestPanel): the daily quests and the achievements that the 4000 list
-- brought at login and 4001 moves on, each with its progress; a finished quest is claimed (4003, its reward follows
-- as a 5000 reward list), an unfinished daily quest swapped for another (4002) while refreshes are left.
Cav_QuestLua = {}
local W = Cav_QuestLua

local QuestInfoController = luanet.import_type('QuestInfoController')
local Message_Quest = luanet.import_type('Message_Quest')

local EVT_UPDATA, EVT_RENDER = 1, 3         -- LuaEvtHandlerType
local UNFINISHED, FINISHED, RECEIVED = 1, 2, 3   -- QuestInfo.QuestStatus

function W.OnCreate(canvas)
    W.canvas = canvas
    canvas:HandleUIDelegateEvt(EVT_RENDER, function() W.Refresh() end)
end

function W.OnQuestInit()
    local panel = W.canvas:arg('Quest')
    W.refreshes = panel:arg('Refreshes')
    W.daily = panel:arg('Daily')
    W.achieve = panel:arg('Achieve')
    panel:HandleUIDelegateEvt(EVT_UPDATA, W.Refresh)
    W.inited = true
    W.Refresh()
end

local function questText(quest)
    local text = Word(quest.questBase.taskName) .. ': ' .. quest.questBase.ConditionLang .. ' ' .. quest:GetProcessTxt()
    if quest:GetStatus() == RECEIVED then
        text = text .. ' - ' .. Word('quest_state_received')
    end
    return text
end

-- fills a row: its text, Claim while finished, Refresh (daily rows) while unfinished
local function fillRow(node, quest, daily)
    node:GetObj('Name').Txt = questText(quest)
    local claim = node:GetObj('Claim')
    claim.Visible = quest:GetStatus() == FINISHED
    claim:AddUIButtonEvt(W.OnClaim, quest.questId)
    if daily then
        local refresh = node:GetObj('Refresh')
        refresh.Visible = quest:GetStatus() == UNFINISHED
        refresh:AddUIButtonEvt(W.OnRefresh, quest.questId)
    end
end

function W.Refresh()
    if not W.inited then
        return
    end
    local ctrl = QuestInfoController.Instance
    W.refreshes.Txt = Word('quest_refreshes', ctrl:GetQuestRefreshStr())
    local daily = {}
    local node = ctrl:GetDaylyQuest().First
    while node ~= nil do
        daily[#daily + 1] = node.Value
        node = node.Next
    end
    W.daily:SetDynamicList(#daily)
    for i, quest in ipairs(daily) do
        fillRow(W.daily:GetNode(i - 1), quest, true)
    end
    local ids = ctrl:GetAchieveIdList()
    W.achieve:SetDynamicList(ids.Count)
    for i = 0, ids.Count - 1 do
        fillRow(W.achieve:GetNode(i), ctrl:GetQuest(ids[i]), false)
    end
end

function W.OnClaim(questId)
    Message_Quest.SendQuestReceiveMessage(questId)
end

function W.OnRefresh(questId)
    QuestInfoController.Instance:SendDaylyQuestRefreshToSrv(questId)
end
