/*
 * Argument objects that describe message popups. Each subclass fills the wndType inherited from
 * MessageNoteArgBase, which picks the window kind, and carries text, button word types and
 * UnityAction callbacks for that window. Subclass constructors set wndType after their base
 * constructor runs, so MessageStaminaConfirm and MessageExRewardConfirm replace the kind their
 * parent chose. MessageServerError resolves its text at construction by formatting a configured
 * word with caller arguments. The other classes store langWord as given.
 */
using System;


[Serializable]
//通用确认
public class MessageNormalConfirm : MessageNoteArgBase
{
    public UnityEngine.Events.UnityAction yesCallback;
    public UnityEngine.Events.UnityAction cancelCallback;
    public string langWord;

    /// <summary>
    /// Both word types keep the enum's default member unless a constructor that takes word types
    /// sets them.
    /// </summary>
    public ConfirmWordType wordType;
    public CancelWordType cwordType;

    /// <summary>
    /// The two-action form leaves wordType and cwordType at their defaults.
    /// </summary>
    public MessageNormalConfirm(string langWord, UnityEngine.Events.UnityAction yesAction, UnityEngine.Events.UnityAction cancelAction)
    {
        this.langWord = langWord;
        wndType = MessageWndType.NormalConfirm;
        yesCallback = yesAction;
        cancelCallback = cancelAction;
    }

    /// <summary>
    /// The cancel button word is fixed to CancelWordType.Cancel.
    /// </summary>
    public MessageNormalConfirm(string langWord, ConfirmWordType wordType, UnityEngine.Events.UnityAction yesAction, UnityEngine.Events.UnityAction cancelAction)
    {
        Construct(langWord, wordType, CancelWordType.Cancel, yesAction, cancelAction);
    }

    public MessageNormalConfirm(string langWord, ConfirmWordType wordType, CancelWordType cwordType,
        UnityEngine.Events.UnityAction yesAction, UnityEngine.Events.UnityAction cancelAction)
    {
        Construct(langWord, wordType, cwordType, yesAction, cancelAction);
    }

    /// <summary>
    /// Wraps an opaque Lua object in a yes callback that forwards it to LuaCmdSender.OnLua when
    /// invoked. cancelCallback stays null, and both word types keep their defaults.
    /// </summary>
    public MessageNormalConfirm(string langWord, object yesLuaAction)
    {
        this.langWord = langWord;
        wndType = MessageWndType.NormalConfirm;
        yesCallback = delegate
        {
            LuaCmdSender.OnLua(yesLuaAction);
        };
    }

    /// <summary>
    /// Shared body of the two word-typed constructors, so both set every field the same way.
    /// </summary>
    void Construct(string langWord, ConfirmWordType wordType, CancelWordType cwordType,
        UnityEngine.Events.UnityAction yesAction, UnityEngine.Events.UnityAction cancelAction)
    {
        this.langWord = langWord;
        wndType = MessageWndType.NormalConfirm;
        yesCallback = yesAction;
        cancelCallback = cancelAction;
        this.cwordType = cwordType;
        this.wordType = wordType;
    }
}
//通用服务器错误
public class MessageServerError : MessageNoteArgBase
{
    public UnityEngine.Events.UnityAction callBack;
    public string confirmWord;
    public string contentWord;

    /// <summary>
    /// Looks up the configured word for langId and fills its placeholders with args; for example, a
    /// word "Error {0}" with args (42) gives "Error 42". If the word uses more placeholders than
    /// args supplies, string.Format throws. langId is not stored on the base here.
    /// </summary>
    public MessageServerError(UnityEngine.Events.UnityAction callback, string langId, params object[] args)
    {
        callBack = callback;
        contentWord = string.Format(ConfigDataModel.getInstance().GetBpWordById(langId), args);
    }

    /// <summary>
    /// Takes already resolved text. callBack and confirmWord stay null, so the server window falls
    /// back to its default confirm word.
    /// </summary>
    public MessageServerError(string langWord)
    {
        this.contentWord = langWord;
    }

    /// <summary>
    /// Formats the text the same way as the first constructor, but also records langId on the base
    /// and a custom confirm button word.
    /// </summary>
    public MessageServerError(UnityEngine.Events.UnityAction callback, string langId, string confirmWord, params object[] args):base(langId)
    {
        this.callBack = callback;
        this.contentWord = string.Format(ConfigDataModel.getInstance().GetBpWordById(langId), args);
        this.confirmWord = confirmWord;
    }
}

[Serializable]
public class MessageTwoChoiceConfirm : MessageNoteArgBase
{
    public UnityEngine.Events.UnityAction choice1Callback;
    public UnityEngine.Events.UnityAction choice2Callback;
    public UnityEngine.Events.UnityAction cancelCallback;
    public string langWord;

    /// <summary>
    /// These initial word types last only until Construct overwrites them, which the shown
    /// constructor always does.
    /// </summary>
    public ConfirmWordType choice1WordType = ConfirmWordType.AskStamina;
    public ConfirmWordType choice2WordType = ConfirmWordType.BuyStamina;
    public CancelWordType cwordType;


    public MessageTwoChoiceConfirm(string langWord, ConfirmWordType choice1WordType, UnityEngine.Events.UnityAction choice1Action,
        ConfirmWordType choice2WordType, UnityEngine.Events.UnityAction choice2Action)
    {
        Construct(langWord, choice1WordType, choice1Action, choice2WordType, choice2Action, CancelWordType.Cancel);
    }

    void Construct(string langWord, ConfirmWordType choice1WordType, UnityEngine.Events.UnityAction choice1Action,
        ConfirmWordType choice2WordType, UnityEngine.Events.UnityAction choice2Action,
        CancelWordType cwordType = CancelWordType.Cancel, UnityEngine.Events.UnityAction cancelAction = null)
    {
        this.langWord = langWord;
        wndType = MessageWndType.TwoChoiceConfirm;
        choice1Callback = choice1Action;
        choice2Callback = choice2Action;
        this.choice1WordType = choice1WordType;
        this.choice2WordType = choice2WordType;
        // The check reads the field, not the parameter. When called from the constructor the field
        // is still unset, so cancel becomes a call to LuaCavManager.PopCavNode(1), and
        // cancelAction is used only if the field was already set.
        if (cancelCallback == null)
        {
            cancelCallback = delegate
            {
                LuaCavManager.PopCavNode(1);
            };
        }
        else
        {
            cancelCallback = cancelAction;
        }
    }
}

//体力确认
[Serializable]
public class MessageStaminaConfirm : MessageTwoChoiceConfirm
{
    public bool hasCPM;
    public string cpmWord;
    public UnityEngine.Events.UnityAction cpmCallback;

    /// <summary>
    /// Builds the two-choice setup first, then switches the window kind to StaminaConfirm. It also
    /// adds the optional extra button through hasCPM, its word and its callback.
    /// </summary>
    public MessageStaminaConfirm(string langWord, ConfirmWordType choice1WordType, UnityEngine.Events.UnityAction choice1Action,
        ConfirmWordType choice2WordType, UnityEngine.Events.UnityAction choice2Action,
        bool hasCPM, string cpmWord, UnityEngine.Events.UnityAction cpmCallback)
        : base(langWord, choice1WordType, choice1Action, choice2WordType, choice2Action)
    {
        wndType = MessageWndType.StaminaConfirm;
        this.hasCPM = hasCPM;
        this.cpmWord = cpmWord;
        this.cpmCallback = cpmCallback;
    }
}

[Serializable]
public class MessageRewardConfirm : MessageNoteArgBase
{
    public string langWord;
    public ResType resType;
    public int num;

    public MessageRewardConfirm(string langWord, ResType resType, int num)
    {
        wndType = MessageWndType.RewardConfirm;
        this.langWord = langWord;
        this.resType = resType;
        this.num = num;
    }
}

[Serializable]
public class MessageExRewardConfirm : MessageRewardConfirm
{
    public string rewardItemId;
    public UnityEngine.Events.UnityAction okCallback;

    /// <summary>
    /// Fixes resType to ResType.Gold and identifies the reward by rewardItemId, then changes
    /// wndType to ExRewardConfirm after the base set RewardConfirm.
    /// </summary>
    public MessageExRewardConfirm(string langWord, string rewardItemId, int num, UnityEngine.Events.UnityAction okCallback)
        : base(langWord, ResType.Gold, num)
    {
        wndType = MessageWndType.ExRewardConfirm;
        this.rewardItemId = rewardItemId;
        this.okCallback = okCallback;
    }
}

/// <summary>
/// Common header for all message args. langId is set only through the string constructor; the
/// parameterless one leaves it null.
/// </summary>
[Serializable]
public abstract class MessageNoteArgBase
{
    public MessageWndType wndType;
    public string langId;

    public MessageNoteArgBase()
    {
    }
    public MessageNoteArgBase(string langId)
    {
        this.langId = langId;
    }
}
