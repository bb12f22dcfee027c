using UnityEngine.UI;

/// <summary>
/// Empty subclass that behaves exactly like ToggleGroup.
/// </summary>
public class UIToggleGroupExtent : ToggleGroup
{
}
