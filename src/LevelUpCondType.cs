/// <summary>
/// The type in a core's "type_param" summon conditions; 1 and 2 match the language keys
/// desc_core_condition_1 (star) and _2 (level).
/// </summary>
public enum LevelUpCondType
{
    CoreStar = 1,
    CoreLv = 2,
}
