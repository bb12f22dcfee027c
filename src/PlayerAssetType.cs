/// <summary>
/// Asset kinds 1 to 3, with no zero member.
/// </summary>
public enum PlayerAssetType
{
	Gold = 1,
	Diamond = 2,
	Stamina = 3,
}
