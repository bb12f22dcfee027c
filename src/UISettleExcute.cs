/*
 * A settings panel. Awake wires the submit and exit buttons and the music and sound toggles.
 * ImplentOnRender loads the toggles and the graphic and language groups from PlayerPrefs. Sound
 * toggles apply to AudioManager and are stored at once, while graphic and language choices are
 * stored only when a submit button is clicked. If the language changed, submitting saves prefs and
 * quits the app. Exit asks for confirmation first, then signs out of GalleTec and quits.
 */
using DG.Tweening;
using DrabeNex;
using JalraVio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISettleExcute : UIScriptBase
{
	public UIBPToggleGroup[] groupList;

	public UIBPToggleGroup groupLanguage;

	public SingleUIResponse confirm1;

	public SingleUIResponse confrim2;

	public GameObject galleTec_Obj;

	public SingleUIResponse galleTec_Confirm;

	public SingleUIResponse galleTec_Exit;

	public Toggle bgm;

	public Toggle sfx;

	public Text Text1;

	public Text Text2;

	public Text Text3;

	public Text Text4;

	public Text Text5;

	protected override void Awake()
	{
		base.Awake();
		this.confrim2.AddEvent(delegate
		{
			this.OnSubmit();
		}, EventTriggerType.PointerClick);
		this.confirm1.AddEvent(delegate
		{
			this.OnSubmit();
		}, EventTriggerType.PointerClick);
		// Shows the GalleTec panel and hides confirm1, so its confirm and exit buttons are the
		// ones in use. confirm1 and confrim2 still submit if clicked.
		this.galleTec_Obj.SetActive(true);
		this.confirm1.gameObject.SetActive(false);
		this.galleTec_Confirm.AddEvent(delegate
		{
			this.OnSubmit();
		}, EventTriggerType.PointerClick);
		this.galleTec_Exit.AddEvent(delegate
		{
			this.OnExit();
		}, EventTriggerType.PointerClick);
		// These listeners fire whenever isOn changes, including when ImplentOnRender loads stored
		// values, so loading can play or stop music and rewrite the prefs.
		this.bgm.onValueChanged.AddListener(delegate(bool v)
		{
			this.OnBGMChange(v);
		});
		this.sfx.onValueChanged.AddListener(delegate(bool v)
		{
			this.OnSFXChange(v);
		});
		this.Text1.text = ExtensionFunction.GetLanguage("set_title_2");
		this.Text2.text = ExtensionFunction.GetLanguage("set_title_1");
		this.Text3.text = ExtensionFunction.GetLanguage("set_title_3");
		this.Text4.text = ExtensionFunction.GetLanguage("set_title_4");
		this.Text5.text = ExtensionFunction.GetLanguage("set_title_5");
	}

	protected override void ImplentOnRender()
	{
		base.ImplentOnRender();
		int @int = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_IS_BGM_ON);
		// Stored values are 1 for on and -1 for off. A 0, which is PlayerPrefs' default for a
		// missing key, also counts as on, so sound starts enabled on first run.
		if (@int == 1 || @int == 0)
		{
			this.bgm.isOn = true;
		}
		else
		{
			this.bgm.isOn = false;
		}
		@int = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_IS_SFX_ON);
		if (@int == 1 || @int == 0)
		{
			this.sfx.isOn = true;
		}
		else
		{
			this.sfx.isOn = false;
		}
		// Only the first three groups are matched to a graphic pref key.
		for (int i = 0; i < this.groupList.Length; i++)
		{
			string text = string.Empty;
			if (i == 0)
			{
				text = GlobalConstant.PLAY_PREF_GRAPHIC_1;
			}
			else if (i == 1)
			{
				text = GlobalConstant.PLAY_PREF_GRAPHIC_2;
			}
			else if (i == 2)
			{
				text = GlobalConstant.PLAY_PREF_GRAPHIC_3;
			}
			int int2 = PlayerPrefs.GetInt(text);
			// A stored 0, or a missing key, leaves the group's toggle as it is. A positive value n
			// selects toggle n - 1; for example, 2 selects toggle 1.
			if (int2 > 0)
			{
				this.groupList[i].SetActiveToggle(int2 - 1);
			}
		}
		@int = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_LANGUAGE);
		// A stored language value n selects toggle n - 1.
		this.groupLanguage.SetActiveToggle(@int - 1);
	}

	/// <summary>
	/// This override is empty, so the base OnDisable logic does not run for this panel.
	/// </summary>
	protected override void OnDisable()
	{
	}

	private void OnBGMChange(bool v)
	{
		AudioManager.GetInstance().isBGMOn = v;
		// The -1 and 1 written here match the values that ImplentOnRender reads back.
		int i = 1;
		if (!v)
		{
			AudioManager.GetInstance().StopBgm(false);
			i = -1;
		}
		else
		{
			i = 1;
			AudioManager.GetInstance().PlayBgm("bgm_main", 0.5f, false);
		}
		PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_IS_BGM_ON, i);
	}

	private void OnSFXChange(bool v)
	{
		AudioManager.GetInstance().isSFXOn = v;
		int num = 1;
		if (!v)
		{
			num = -1;
		}
		else
		{
			num = 1;
		}
		AudioManager.GetInstance().isSFXOn = v;
		PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_IS_SFX_ON, num);
	}

	private void OnSubmit()
	{
		for (int i = 0; i < this.groupList.Length; i++)
		{
			int activeToggle = this.groupList[i].GetActiveToggle();
			string text = string.Empty;
			if (i == 0)
			{
				text = GlobalConstant.PLAY_PREF_GRAPHIC_1;
			}
			else if (i == 1)
			{
				text = GlobalConstant.PLAY_PREF_GRAPHIC_2;
			}
			else if (i == 2)
			{
				text = GlobalConstant.PLAY_PREF_GRAPHIC_3;
			}
			// Groups past the third have no key, so their choice is not stored.
			if (!string.IsNullOrEmpty(text))
			{
				PlayerPrefs.SetInt(text, activeToggle);
			}
		}
		// Runs only after every graphic value has been written.
		GameManager.graphicSetting.Init();
		int activeToggle2 = this.groupLanguage.GetActiveToggle();
		int @int = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_LANGUAGE);
		PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_LANGUAGE, activeToggle2);
		// Only a changed language quits the app. Save writes prefs to disk before QuitApp is
		// called.
		if (activeToggle2 != @int)
		{
			PlayerPrefs.Save();
			GameManager.QuitApp();
		}
		LuaCavManager.PopCavNode(1);
	}

	private void OnExit()
	{
		string bpWordById = ConfigDataModel.getInstance().GetBpWordById("tip_quit_game");
		// Sign-out and Application.Quit run only from the confirm callback of the pushed
		// TipMessage.
		MessageNormalConfirm messageArg = MessageArgsFactory.CreateNormalConfirmArg(bpWordById, delegate
		{
			GalleTec.GalletecSignOut();
			GalleTec.DebugLog("signOut!!!");
			Application.Quit();
		}, null);
		LuaCavManager.PushCavNode(UIRootType.TipMessage, messageArg);
	}
}
