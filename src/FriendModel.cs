/*
 * Holds the friend module's shared state: the friend list, the recommended list, the fetch flags
 * that FriendManager's coroutines poll, and a friend cap of 50. DeleteFriend removes the entries
 * whose UserId equals the given id. Then, if a FriendManager has registered itself, it refreshes
 * that manager's friend count text.
 */
using JalraVio;
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 好友模块数据
/// </summary>
public class FriendModel
{
    public bool Getting;
    public bool RecommendGetting;
    public bool HaveFriend;

    public FriendManager ManagerFriend;

    private List<FriendInfo> friendList = new List<FriendInfo>();
    private List<FriendInfoBase> recommendFriendList = new List<FriendInfoBase>();
    public List<FriendInfo> FriendList
    {
        get
        {
            return friendList;
        }
        set
        {
            friendList = value;
        }
    }

    public List<FriendInfoBase> RecommendFriendList
    {
        get
        {
            return recommendFriendList;
        }
        set
        {
            recommendFriendList = value;
        }
    }
    /// <summary>
    /// 删除好友
    /// </summary>
    /// <param name="id"></param>
    public void DeleteFriend(string id)
    {
        for (int i = 0; i < friendList.Count; i++)
        {
            FriendInfo info = friendList[i];
            if (info != null && String.Equals(info.UserId, id))
            {
                friendList.Remove(info);
            }
        }
        // ManagerFriend is set in FriendManager.GetFriendList. Until that has run, the count
        // refresh is skipped.
        if (ManagerFriend)
        {
            ManagerFriend.ViewFriend.RefreshFriendCountText();
        }
    }
    public int MaxFriendCount = 50;
}
