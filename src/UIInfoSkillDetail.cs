/*
 * Skill popup that shows only for SkilLDetail, passing the name and description through
 * ExtensionFunction.ReplaceSymbol, and hides its game object for any other popup type.
 */
using UnityEngine.UI;

public class UIInfoSkillDetail : UInfoPopDetail
{
    public Text name;
    public Text desc;

    public override void ShowContent(MessageInfoArgBase args)
    {
        bool visible = false;
        if (args.popType == InfoPopType.SkilLDetail)
        {
            visible = true;
            base.ShowContent(args);
            desc.text = ExtensionFunction.ReplaceSymbol(args.GetDesc());
            name.text = ExtensionFunction.ReplaceSymbol(args.GetTittle());
        }
        uGUIPlayTool.ToggleVisible(gameObject, visible);
    }
}
