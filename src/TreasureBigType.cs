/// <summary>
/// Whether the current treasure race was chosen from the treasure spaces or from a rabbit's pieces.
/// </summary>
public enum TreasureBigType
{
    TreasureSpace = 0,
    RabbitPiece = 1,
}
