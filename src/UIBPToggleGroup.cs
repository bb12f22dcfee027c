using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of toggles of which one is on. SetActiveToggle takes the 0-based position;
/// GetActiveToggle gives the 1-based position of the toggle that is on, or 0 if none is, which is
/// how the settings screen stores the choice (0 meaning never set).
/// </summary>
public class UIBPToggleGroup : MonoBehaviour
{
    /// <summary>
    /// In display order; when left empty, the active child toggles in hierarchy order (an inactive template of a list
    /// of toggles is not one of them).
    /// </summary>
    public Toggle[] toggles;

    Toggle[] Toggles
    {
        get
        {
            if (toggles == null || toggles.Length == 0)
            {
                toggles = GetComponentsInChildren<Toggle>();
            }
            return toggles;
        }
    }

    /// <summary>
    /// An index out of range leaves the toggles as they are.
    /// </summary>
    public void SetActiveToggle(int index)
    {
        Toggle[] list = Toggles;
        if (index < 0 || index >= list.Length) return;
        // The chosen toggle goes on first, so a ToggleGroup that forbids all-off lets the rest go off.
        list[index].isOn = true;
        for (int i = 0; i < list.Length; i++)
        {
            if (i != index) list[i].isOn = false;
        }
    }

    public int GetActiveToggle()
    {
        Toggle[] list = Toggles;
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].isOn) return i + 1;
        }
        return 0;
    }
}
