/// <summary>
/// Kind of item placed on a track waypoint (XmlTmpDataReceiver.DataWayPoint).
/// </summary>
public enum TrackItemType
{
}
