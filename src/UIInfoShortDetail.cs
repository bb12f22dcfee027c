/*
 * Short text popup that shows the description only for MatDesc, CheckIn and RaceItemDesc, and
 * hides its game object for every other popup type.
 */
using UnityEngine.UI;

public class UIInfoShortDetail : UInfoPopDetail
{
    public Text text;

    public override void ShowContent(MessageInfoArgBase args)
    {
        bool visible = false;
        if (args.popType == InfoPopType.MatDesc
            || args.popType == InfoPopType.CheckIn
            || args.popType == InfoPopType.RaceItemDesc)
        {
            visible = true;
            base.ShowContent(args);
            text.text = args.GetDesc();
        }
        uGUIPlayTool.ToggleVisible(gameObject, visible);
    }
}
