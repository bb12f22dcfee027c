/*
 * Fills a core-type badge: SetContent sets icon, localized label, outline and gradient from one
 * type id, while SetContentColor and SetText change only the colors or only the label.
 */
using UnityEngine;

public class CoreTypeIcon : MonoBehaviour {
	public UnityEngine.UI.Image icon;
	public UnityEngine.UI.Text typeText;
	public UnityEngine.UI.OutlineBP outline;
	public Gradient gradient;
	[SerializeField]
	private Color[] outlineColors;
	[SerializeField]
	private Color[] topColors;
	[SerializeField]
	private Color[] bottomColors;
	public void SetContent(int typeId){
		uGUIPlayTool.LoadTextruePrefab("Core_type_" + typeId, icon ,true);
		typeText.text = ExtensionFunction.GetLanguage("coretype" + typeId);
		// The id indexes all three color arrays, so each array needs an entry at every id used.
		outline.effectColor = outlineColors[typeId];
		gradient.SetGradient(topColors[typeId], bottomColors[typeId]);
	}
	
	public void SetContentColor(int index){
		outline.effectColor = outlineColors[index];
		gradient.SetGradient(topColors[index], bottomColors[index]);
	}
	
	public void SetText(string txt){
		typeText.text = txt;
	}
}
