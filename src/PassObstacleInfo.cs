/*
 * Records an obstacle the player has met, keyed by its generated id, with the QTE result achieved
 * on it. Type and id come from the prefab data when that data is given. Otherwise they are parsed
 * from the generated id.
 */
using UnityEngine;

public class PassObstacleInfo
{
    public PassObstacleInfo(string genId, DataObstaclePrefab obsInfo)
    {
        obsGenId = genId;
        // With no prefab data, the generated id must start with "type_id". For example "3_12" or
        // "3_12_x" gives type 3 and id 12, and fruitType stays 0.
        if (obsInfo == null)
        {
            string[] genIdSplit = genId.Split('_');
            obstalceType = int.Parse(genIdSplit[0]);
            obstalceId = int.Parse(genIdSplit[1]);
        }
        else
        {
            obstalceType = obsInfo.obstacleType;
            obstalceId = obsInfo.obstacleId;
            fruitType = obsInfo.fruitType;
        }
        // The result starts as Bad until the outcome is set.
        result = QTEResult.Bad;
    }

    #region Data
    public string obsGenId;
    public int obstalceType;
    public int obstalceId;
    public int fruitType;
    public QTEResult result;
    public float checkTime;
    #endregion

}
