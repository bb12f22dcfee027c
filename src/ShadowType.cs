/// <summary>
/// Shadow technique chosen by GraphicSetting; Shadow_Projector, the first value, is the default.
/// </summary>
public enum ShadowType
{
    Shadow_Projector = 0,
    Shadow_Map = 1,
    Simple = 2,
    Fake = 3,
}
