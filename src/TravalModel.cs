/*
 * Travel data held for the player. It keeps the player's rabbits as pick-list entries, one
 * postcard entry per configured travel city, a cache of postcard sprites, and a callback through
 * which model code signals the travel view. InitRabbit and InitPostcard clear their collections
 * and rebuild them, so they can be rerun. TravalInfo holds the current trip's end time, duration
 * type and next destination.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TravalModel
{
    public bool FriendInit;
    public int PlaceCode;
    public string PlaceName;
    public int MeMax = 3;
    public int FrdMax = 2;
    public bool isTravel;
    public float CurFinishPer;
    public bool HaveNewPoscard;

    public System.Action<TravalViewActType, object> TravalViewAction;
    public TravalInfo Info = new TravalInfo();
    public List<TravalFrdInfo> MyRabbitInfos = new List<TravalFrdInfo>();
    public List<TravalFrdInfo> FrdRabbitInfos = new List<TravalFrdInfo>();
    public Dictionary<int, TravalPostcardInfo> CardInfos = new Dictionary<int, TravalPostcardInfo>();

    Dictionary<int, Sprite> imgDict = new Dictionary<int, Sprite>();

    public void InitRabbit()
    {
        MyRabbitInfos.Clear();
        var infos = GameManager._Player.GetAllRabbitInfoList();
        // Sorted in place before conversion, so list order follows CompareCmd.DoCompare.
        infos.Sort(CompareCmd.DoCompare);
        for (int i = 0; i < infos.Count; i++)
        {
            // UserName is left null for the player's own rabbits.
            var info = new TravalFrdInfo
            {
                UserId = GameManager._Player.PlayerId,
                RabbitId = infos[i].Id,
                Rabbit = infos[i],
                RabbitAvCode = infos[i].NowAvId,
                RabbitLv = infos[i].NowLv,
                Quality = infos[i].Quality
            };

            // Rabbits not owned are locked in both saved and pending state; the rest keep the
            // enum's default value.
            if (!infos[i].IsOwn)
            {
                info.State = TravalRabbitType.Lock;
                info.CurState = TravalRabbitType.Lock;
            }

            MyRabbitInfos.Add(info);
        }
    }

    public void InitPostcard()
    {
        CardInfos.Clear();
        foreach (var data in ConfigDataModel.getInstance().GetTravelCities())
        {
            // Keyed by travelCityId, so Dictionary.Add throws if two cities share an id; each card
            // starts at Percent 0, which counts as not got.
            CardInfos.Add(data.Value.travelCityId, new TravalPostcardInfo { CardId = data.Value.travelCityId });
        }       
    }

    public List<TravalPostcardInfo> GetCardList()
    {
        List<TravalPostcardInfo> list = new List<TravalPostcardInfo>();
        // Order follows dictionary enumeration.
        foreach (var data in CardInfos)
        {
            list.Add(data.Value);
        }
        return list;
    }

    public Sprite GetSprite(int id)
    {
        // Only loaded sprites are cached; a missing one returns null and is loaded again on the
        // next call. Callers ask for id 0 when a card is not got.
        if (imgDict.ContainsKey(id))
        {
            return imgDict[id];
        }
        else
        {
            Sprite sprite = Resources.Load<Sprite>("Sprite/Postcard/Postcard_" + id);
            if (sprite)
            {
                imgDict.Add(id, sprite);
            }
            return sprite;
        }
    }

    public void ClearSprites()
    {
        // Drops the cached references only; later calls load from Resources again.
        imgDict.Clear();
    }

    public void TravalAction(TravalViewActType type,object objs = null)
    {
        if (TravalViewAction != null)
        {
            TravalViewAction(type, objs);
        }
    }
}

public class TravalInfo
{
    public bool IsFinish;
    public DateTime EndTime;
    public TravalTimeType TimeType;
    public int NextTravalPlace;
    public string NextPlaceName;
}
