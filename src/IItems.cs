/*
 * Two Init contracts: one takes an index, the generic adds typed info and objects.
 */
using UnityEngine;

public interface IItems
{
    void Init(int index);
}

public interface IItems<TInfo>
{
    void Init(TInfo info, int index, object[] objs);
}
