/*
 * Pairs an int-taking UnityAction with a RabbitInfo; action defaults to null.
 */
using UnityEngine;


public struct CharCallBackInfo
{
    public UnityEngine.Events.UnityAction<int> action;
    public RabbitInfo allInfo;
}
