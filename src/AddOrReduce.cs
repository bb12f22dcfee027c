using UnityEngine;
using DalsarexGames;
using DataTable;
using DalsarexGames.Animation;
using DalsarexGames.AssetMgr;

/// <summary>
/// Add is 0, so a default AddOrReduce means Add.
/// </summary>
public enum AddOrReduce
{
    Add = 0,
    Reduce,
}
