using UnityEngine;
public class UIItemsBase : MonoBehaviour,IItems
{
    public virtual void Init(int index)
    {
    }
}
public interface IItems
{
    void Init(int index);
}
/// <summary>
/// Implemented by list items filled from a data object, its index and extra arguments.
/// </summary>
public interface IItems<InfoType>
{
    void Init(InfoType infomation, int index, object[] obj);
}
