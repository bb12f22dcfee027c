/*
 * Unity component offering BeginObstacleTrigger as a public entry point for other scripts to call.
 */
using UnityEngine;
//障碍物触发(镜头内晃动，踩木桶等)

public class UIObstacleTriggerModule : MonoBehaviour {

    public void BeginObstacleTrigger()
    {
    
    }
}
