using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A race-screen button: its events go through a SingleUIResponse on the same object, and its
/// Image shows the sprite and, greyed, the disabled state. A disabled button ignores its events.
/// </summary>
public class UIButtonImage : MonoBehaviour
{
    public Image image;
    public SingleUIResponse response;
    public Color disableColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    private Color normalColor = Color.white;
    private bool isEnable = true;
    private bool inited;

    void Awake()
    {
        Init();
    }

    // Callers may add events before this object's Awake has run, so every entry point inits first.
    void Init()
    {
        if (inited) return;
        inited = true;
        if (image == null) image = GetComponent<Image>();
        if (response == null) response = SingleUIResponse.Get(gameObject);
        if (image != null) normalColor = image.color;
    }

    public bool IsEnable
    {
        get { return isEnable; }
    }

    public void AddEvent(UnityAction action, EventTriggerType type = EventTriggerType.PointerClick)
    {
        Init();
        response.AddEvent(() =>
        {
            if (isEnable && action != null) action();
        }, type);
    }

    public void ShowButton()
    {
        gameObject.SetActive(true);
    }

    public void HideButton()
    {
        gameObject.SetActive(false);
    }

    public void EnableButton()
    {
        Init();
        isEnable = true;
        if (image != null) image.color = normalColor;
    }

    public void DisableButton()
    {
        Init();
        isEnable = false;
        if (image != null) image.color = disableColor;
    }

    /// <summary>
    /// Swaps the sprite for the one named (for example "btn_quit").
    /// </summary>
    public void SetImage(string spriteName)
    {
        Init();
        if (image != null) uGUIPlayTool.LoadTextruePrefab(spriteName, image);
    }
}
