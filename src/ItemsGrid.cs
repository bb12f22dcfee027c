/*
 * Keeps one reusable list of spawned prefab instances under a parent and syncs it to a data list
 * or a requested count. Create hands the list to ItemsCreater in a coroutine and stops any earlier
 * run first. NoInfoCreate reuses, instantiates and hides GameObjects directly. Both read the same
 * items field, so a grid should use a single element type, because GetItemsList called with
 * another type returns null through the as cast.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class ItemsGrid : UnityEngine.MonoBehaviour
{
    public GameObject       ItemPrefab;
    public Transform        ItmeParent;
    [SerializeField]
    public bool             NeedRestScale = true;

    /// <summary>
    /// 由于GameObject类型无法进行强制类型转换,所以改为object类型存储
    /// </summary>
    protected object items;

    protected Coroutine     createCoroutine;

    /// <summary>
    /// 创建容器内的预设物体
    /// </summary>
    /// <typeparam name="TItem">要创建物体的类型</typeparam>
    /// <typeparam name="TInfo">信息类型</typeparam>
    /// <param name="infos">该容器内要生成信息的容器</param>
    /// <param name="finishAct">完成生成后要执行的方法</param>
    /// <param name="obj">要传递的参数</param>
    public void Create<TItem, TInfo>(List<TInfo> infos, UnityAction finishAct = null, params object[] obj) where TItem :Component,IItems<TInfo>
    {
        var tempList = GetItemsList<TItem>();
        // Stopping the previous run keeps two coroutines from filling the same list at once when
        // Create is called again quickly.
        if (createCoroutine != null)
        {
            StopCoroutine( createCoroutine );
        }
        createCoroutine = StartCoroutine( ItemsCreater.getInstance().SyncDynamicScrList<TItem,TInfo>( tempList, infos, ItemPrefab, ItmeParent, NeedRestScale, finishAct, obj ) );
    }

    /// <summary>
    /// 得到物体容器内的List
    /// </summary>
    /// <typeparam name="TItem">容器内存储的物体的类型</typeparam>
    /// <returns>返回容器内List</returns>
    public List<TItem> GetItemsList<TItem>()
    {
        if ( items == null )
        {
            items = new List<TItem>();
        }
        return items as List<TItem>;
    }

    public void NoInfoCreate(int num)
    {
        NoInfoCreate( num, false );
    }


    /// <summary>
    /// 创建会显示的物体数量, 多余的物体隐藏
    /// </summary>
    /// <param name="num">显示的数量</param>
    /// <param name="needInit">增加物体的时候，需要初始化吗</param>
    public void NoInfoCreate(int num, bool needInit = false)
    {
        var list = GetItemsList<GameObject>();

        // Example: num 3 with 5 existing items shows items 0-2 here, and the later loop hides
        // items 3-4; num 0 hides everything.
        for ( int i = 0; i < num; i++ )
        {
            if ( i < list.Count )
            {
                list[i].Visible(true);
            }
            else
            {
                var temp = Instantiate( ItemPrefab ) as GameObject;
                if ( temp )
                {
                    // Without ItmeParent the clone goes beside the prefab. SetParent keeps world
                    // position by default, so local position, scale and rotation are reset
                    // afterwards.
                    temp.transform.SetParent( ItmeParent==null?ItemPrefab.transform.parent:ItmeParent );
                    temp.transform.localPosition = Vector3.zero;
                    temp.transform.localScale = Vector3.one;
                    temp.transform.localEulerAngles = Vector3.zero;
                    temp.Visible(true);
                    list.Add( temp );
                }
            }

            // Init runs with the slot index for reused and new items alike, on every call that
            // passes needInit.
            if ( needInit )
            {
                var UIItemsBase = list[i].GetComponent<UIItemsBase>();
                if ( UIItemsBase)
                {
                    UIItemsBase.Init(i);
                }
            }
        }

        for ( int i = num; i < list.Count; i++ )
        {
            list[i].Visible(false);
        }
    }

}
