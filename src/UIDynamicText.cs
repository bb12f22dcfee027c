/*
 * Info popup variant that shows its content only under the QQClient publisher; under other
 * publishers it returns without changing visibility.
 */
using UnityEngine;

public class UIDynamicText : UInfoPopDetail
{
    public override void ShowContent(MessageInfoPreviewModule args)
    {
        if (GameManager.publisher != Publisher.QQClient)
        {
            return;
        }
        base.ShowContent(args);
        AdaptionUI();
        ExtensionFunction.Visible(this, true);
    }
}
