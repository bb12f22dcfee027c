/*
 * Declares serializable pool settings (name, prefab, size and a fixed-size flag) and a
 * MonoBehaviour that records an object's pool name and whether it is pooled.
 */
using UnityEngine;

/// <summary>
/// 挂在预设体上
/// </summary>

namespace DrabeNex
{
    [System.Serializable]
    public class PoolInfo
    {
        public string poolName;
        public GameObject prefab;
        public int poolSize;
        public bool fixedSize;

        public PoolInfo()
        {

        }
    }


    public class PoolObject : MonoBehaviour
    {
        public string poolName;
        public bool isPooled;
    }
}
