/// <summary>The video-ad placement GalleTec.ShowVideoAd loads.</summary>
public enum AdType
{
    Shop = 0,
    Stamina = 1,
    Gift = 2,
    Item = 3,
}
