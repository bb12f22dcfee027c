/*
 * Holds an obstacle type and id together with a Lua function name, all set once through the
 * constructor.
 */
using UnityEngine;


public class RaceItemInfo
{
    public int obstalceType;
    public int obstalceId;
    public string funcLuaName;

    public RaceItemInfo(int obstalceType, int obstalceId, string funcLuaName)
    {
        this.obstalceType = obstalceType;
        this.obstalceId = obstalceId;
        this.funcLuaName = funcLuaName;
    }
}
