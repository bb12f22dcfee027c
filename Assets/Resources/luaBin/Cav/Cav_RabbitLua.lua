-- The hub's rabbit window (Cav_Rabbit): pre-placed under HomelandWin's hang, opened by GameHomeland.OnRabbitEnter.
Cav_RabbitLua = {}
local W = Cav_RabbitLua

function W.OnCreate(canvas)
    W.canvas = canvas
end
