using UnityEngine;
using UnityEngine.EventSystems;
using LuaInterface;
using DalsarexGames;
using DataTable;
using DalsarexGames.AssetMgr;
using DalsarexGames.ClientCore;
using FairyGUI;

/// <summary>
/// Login is 0, the value a default GameStage takes.
/// </summary>
public enum GameStage
{
    Login = 0,
    System = 1,
    Fight = 2
}
