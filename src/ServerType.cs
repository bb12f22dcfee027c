/// <summary>Normal is 0 and AppReview is 1, the same numbers Message_Game keeps in serverTypeLua.</summary>
public enum ServerType
{
    Normal = 0,
    AppReview = 1,
}
