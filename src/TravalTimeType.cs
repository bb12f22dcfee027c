/// <summary>
/// A travel duration, valued as the travel_id of its row in the travel config; the server sends it
/// and the time buttons carry it, so the code only casts it to and from int.
/// </summary>
public enum TravalTimeType
{
}
