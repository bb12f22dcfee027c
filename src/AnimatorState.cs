/// <summary>
/// An Animator state by layer index and full state name, as checked with IsName.
/// </summary>
public struct AnimatorState
{
    public int layer;
    public string stateName;

    public AnimatorState(int layer, string stateName)
    {
        this.layer = layer;
        this.stateName = stateName;
    }
}
