/*
 * Holds plain data types for track layouts and a single static instance of the receiver. A dungeon
 * carries a level and an untyped hashtable of way sections. A section has start and end keys and
 * weighted point sets. A point array has a platform position, a key flag and variant lists of
 * waypoints, each a horizontal position and an obstacle type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class XmlTmpDataReceiver
{
    public class DataWayPoint
    {
        public float horizontalPos;

        public TrackItemType obstacleType;
    }

    public class DataWayPointRandom
    {
        public int proertyType;

        public List<DataWayPoint> wayPoints;
    }

    public class WayPointArray
    {
        public UnityEngine.Vector3 platformPos;

        public bool isKey;

        public List<DataWayPointRandom> datas;
    }

    public class DataSectionPointsAssembly
    {
        public int sectionId;
    }

    public class WeightWayPoints
    {
        public int weight;

        public int pointsLengh;
    }

    public class WaySectionXmlModel
    {
        public int sectionId;

        public int starKey;

        public int endKey;

        public List<WeightWayPoints> weightSectionItem;
    }

    public class LvelXmlModel
    {
        public int sectionModel;
    }

    public class DungeonXmlModel
    {
        public int dungeoId;

        public int level;

        /// <summary>
        /// Hashtable is untyped, so readers must cast both its keys and its values.
        /// </summary>
        public Hashtable waySectionHash;
    }

    /// <summary>
    /// Created during type initialization and kept for the life of the program.
    /// </summary>
    private static XmlTmpDataReceiver _xmlReceiver = new XmlTmpDataReceiver();

    public static void OnPathXmlPointReceive()
    {
    }
}
