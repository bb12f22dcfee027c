/*
 * Shows one core entry in a selectable list. Init draws the core as owned or grayed, Refresh sizes
 * it and sets the tip and the worn hook from its state, and Click passes selection to
 * NitroCoreInfoController. When the current view is in a gold, energy or box treasure space, worn
 * status comes from that space's last core rather than the core's own flag, and wearing sends a
 * treasure change instead of a wear message.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoreListItem : MonoBehaviour,IItems<NitroCoreInfo> {
	public GameObject Tip;
	public GameObject Hook;
	public LayoutElement Element;
	public Image CoreImg;
	public Image CoreFrame;
	public Image CoreBg;
	public Button CoreBtn;
	public Text Lv;
	public Material GrayMaterial;

	public NitroCoreInfo Info;

	void Start () {
	
	}

	public void Init(NitroCoreInfo info,int index,params object[] objs){
		Info = info;
		string path = info.BaseInfo.coreIcon;
		uGUIPlayTool.LoadTextruePrefab (path, CoreImg, true);
		string framePath = info.IsHas?"Frame/Core/core_frame_lv":"Frame/Core/core_frame";
		uGUIPlayTool.LoadTextruePrefab (framePath, CoreFrame, true);

		// Unowned cores put the gray material on icon, frame and background; owned ones get null,
		// the default material.
		CoreImg.material = info.IsHas?null:GrayMaterial;
		CoreFrame.material = CoreImg.material;
		CoreBg.material = CoreImg.material;
		Lv.Visible (info.IsHas);
		Lv.text = info.NowLevel.ToString ();

		Refresh ();
		CoreBtn.AddEvent(Click);
	}

	void Click(){
		// On a false result only the canvas is redrawn.
		bool isChoosen = NitroCoreInfoController.Instance.Choosen (Info);
		if (isChoosen) {
			CoreView coreView = (CoreView)LuaCavManager.Current.csharpScript;
			// Clicking a core that is already worn does nothing.
			if (IsWear (coreView))
				return;
			if (Info.IsHas) {
				if (coreView.curTreasureSpaceType == TreasureSpaceType.Gold || coreView.curTreasureSpaceType == TreasureSpaceType.Energy || coreView.curTreasureSpaceType == TreasureSpaceType.Box) {
					Message_Level.SendTreasureChangeCore (coreView.curTreasureSpaceType, Info.BaseInfo.coreId); //宝箱直接替换核心
				} else {
					Message_Core.SendNitroWearMessage (Info.Id);
				}
			} else {
				// Unowned cores only show a tip.
				GameManager.getInstance().ShowUITip(ExtensionFunction.GetLanguage("10050"));
			}
		} else {
			LuaCavManager.RefreshCurrCanvas ();
		}
	}

	public void Boost(){
		// Chosen entries grow from width 80 to 100, and the background is scaled 1.2 times and
		// raised 30 units; Rest undoes this.
		Element.preferredWidth = 100;
		CoreBg.transform.localScale = new Vector3(1.2f,1.2f,1f);
		CoreBg.transform.localPosition = new Vector3 (0, 30, 0);
	}

	void Refresh(){
		CoreView coreView = null;
		if (LuaCavManager.Current.csharpScript is CoreView)
			coreView = (CoreView)LuaCavManager.Current.csharpScript;
		switch(Info.State){
		case CoreListClickType.None:
			Rest ();
			Tip.Visible (false);
			break;
		case CoreListClickType.Choosen: 
			// The tip appears only for an owned core that is not already worn.
			Tip.Visible (!IsWear(coreView) && Info.IsHas);
			Boost ();
			break;
		case CoreListClickType.Confirm:
			Tip.Visible (false);
			break;
		}

		if (coreView != null) {
			if (coreView.curTreasureSpaceType == TreasureSpaceType.Gold || coreView.curTreasureSpaceType == TreasureSpaceType.Energy || coreView.curTreasureSpaceType == TreasureSpaceType.Box) {
				// Here the hook marks the space's last core, matched by coreId.
				if (TreasureSpaceManager.getInstance().GetTSInfo().lastCoreId == Info.BaseInfo.coreId) {
					Hook.Visible (true);
				} else {
					Hook.Visible (false);
				}
				return;
			}
		}
		Hook.Visible (Info.IsWearedCore);

	}
	public void Rest(){
		Element.preferredWidth = 80;
		CoreBg.transform.localScale = new Vector3(1f,1f,1f);
		CoreBg.transform.localPosition = Vector3.zero;
	}
	private bool IsWear(CoreView coreView){
		if (coreView == null)
			return false;
		if (coreView.curTreasureSpaceType == TreasureSpaceType.Gold || coreView.curTreasureSpaceType == TreasureSpaceType.Energy || coreView.curTreasureSpaceType == TreasureSpaceType.Box) {
			if (TreasureSpaceManager.getInstance().GetTSInfo().lastCoreId == Info.Id) {
				return true;
			}
		} else {
			if (Info.IsWearedCore)
				return true;
		}
		return false;
	}
}
