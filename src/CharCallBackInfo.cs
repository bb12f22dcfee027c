using UnityEngine;
using DalsarexGames;
using DataTable;
using DalsarexGames.Animation;
using DalsarexGames.AssetMgr;


/// <summary>
/// A default instance has a null action, which must be set before it is invoked.
/// </summary>
public struct CharCallBackInfo
{
    public UnityEngine.Events.UnityAction<int> action;
    public RabbitInfo allInfo;
}
