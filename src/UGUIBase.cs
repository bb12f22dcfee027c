/*
 * Base for UGUI views: a RectTransform that is looked up lazily, localized strings from
 * ConfigDataModel, and visibility tied to activeSelf.
 */
using UnityEngine;
public class UGUIBase : MonoBehaviour
{
    protected RectTransform rectTrans;
    protected RectTransform mRectTrans
    {
        get
        {
            if (rectTrans == null)
            {
                // The as cast gives null when the transform is not a RectTransform, and the lookup
                // is then tried again on each access.
                rectTrans = transform as RectTransform;
            }
            return rectTrans;
        }
    }

    protected virtual void Awake() {
        
    }
    /// <summary>
    /// 获取本地信息
    /// </summary>
    protected string GetLangConstant(LanguageConstantType type)
    {
        return ConfigDataModel.getInstance().GetBpWord(type);
    }

    protected string GetLangConstant(LanguageConstantType type,object var)
    {
        // The looked-up text is the format string, so the value replaces {0} in it.
        return string.Format(ConfigDataModel.getInstance().GetBpWord(type), var);
    }

    protected string GetLangConstant(string id)
    {
        return ConfigDataModel.getInstance().GetBpWordById(id);
    }

    protected string GetLangConstant(string id, object var)
    {
        return string.Format(ConfigDataModel.getInstance().GetBpWordById(id), var);
    }

    /// <summary>
    /// UI 显示状态
    /// </summary>
    public virtual bool Visible
    {
        get { return gameObject.activeSelf; }
        set{
            if (gameObject.activeSelf != value)
            {
                gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Ugui 面板渲染状态
    /// </summary>
    public virtual bool RenderView
    {
        // This parses as (Visible && mRectTrans) ? ... : false, and it is true only when the rect
        // sits near its anchor. For example, an anchoredPosition of (0.2, 0.2) has a square
        // magnitude of 0.08 and passes, while (0.3, 0.3) has 0.18 and fails.
        get { return Visible && mRectTrans? mRectTrans.anchoredPosition.SqrMagnitude() < 0.1f : false; }
        set{
        }
    }


    public void ToggleLayer(bool vis ){
    }
}
