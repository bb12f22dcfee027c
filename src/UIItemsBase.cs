/*
 * Base list item whose Init(int index) does nothing; subclasses override it to fill themselves.
 */
using UnityEngine;
public class UIItemsBase : MonoBehaviour,IItems
{
    public virtual void Init(int index)
    {
    }
}

