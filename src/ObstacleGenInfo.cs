/*
 * Reads obstacle prefab data from an XML config on first use and keeps it grouped by obstacle
 * type. It builds template file names from the generate and load level names. In the Scene view,
 * it draws a line from each listed obstacle to its key waypoint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security;

public class ObstacleGenInfo : MonoBehaviour
{
    public string genLevel;
    public string loadLevel;

    public bool isDrawLineOn;

    //弃用
    public int defaultStep = 15;

    public Color drawLineColor = Color.yellow;

    private string affix = "obstacleTemplate";

    public string wpAffix;

    public Dictionary<int, List<DataObstaclePrefab>> dict;

    public List<ObstacleModelBase> obsList;

    public DataObstaclePrefab GetEle(int type, int id)
    {
        // The XML is read only on the first call; later calls use the cached dictionary.
        if (dict == null)
        {
            dict = new Dictionary<int, List<DataObstaclePrefab>>();
            SecurityElement se = XmlUtil.readConfigXml("obstaclePrefabData.xml");
            foreach (SecurityElement e in se.Children)
            {
                DataObstaclePrefab data = new DataObstaclePrefab();
                data.initWithXml(e);

                List<DataObstaclePrefab> list;
                if (!dict.TryGetValue(data.obstacleType, out list))
                {
                    list = new List<DataObstaclePrefab>();
                    dict[data.obstacleType] = list;
                }

                list.Add(data);
            }
        }

        // A type that is missing from the config throws KeyNotFoundException; an unknown id within
        // a known type returns null.
        List<DataObstaclePrefab> l = dict[type];

        foreach (var dataObstaclePrefab in l)
        {
            if (dataObstaclePrefab.obstacleId == id)
            {
                return dataObstaclePrefab;
            }
        }
        return null;
    }

    public string GenXmlName
    {
        get
        {
            // Example: a genLevel of "3" gives "obstacleTemplate_3".
            return String.Format("{0}_{1}", this.affix, genLevel);
        }
    }

    public string LoadXmlName
    {
        get
        {
            return String.Format("{0}_{1}", this.affix, this.loadLevel);
        }
    }

    void OnDrawGizmos()
    {
        // If no object named "Waypoints_" plus genLevel exists, nothing is drawn.
        var go = GameObject.Find("Waypoints_"+genLevel);
        if (go == null)
        {
            return;
        }
        var waypoints = go.GetComponent<SplinePathWaypoints>();
        for (int i = 0; i < obsList.Count; i++)
        {
            ObstacleModelBase obs = obsList[i];
            // Obstacles whose keyWpIndex is 0 get no line.
            if (obs.keyWpIndex == 0)
            {
                continue;
            }

            // When called from OnDrawGizmos, Debug.DrawLine shows in the Scene view.
            Debug.DrawLine(obs.transform.position, waypoints.keyWpGoList[obs.keyWpIndex].transform.position, drawLineColor);
        }
    }
}
