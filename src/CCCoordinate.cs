using UnityEngine;



/// <summary>
/// Values are implicit, 0 to 2, so reordering members renumbers them.
/// </summary>
public enum CCCoordinate
{
    Local,// 局部坐标系
    World,// 世界坐标系
    Transform,// 结束对象的坐标系
}
