/*
 * On start, turns on rich-text parsing for the assigned Text and gives it markup that colours and
 * sizes two words.
 */
using UnityEngine;
using UnityEngine.UI;

public class RichTextTest : MonoBehaviour {
	public Text curText;
	// Use this for initialization
	void Start () {
		curText.supportRichText = true;
		TextGenerator tg = curText.cachedTextGeneratorForLayout;
		TextGenerationSettings setting;
		setting = new TextGenerationSettings();
		setting.richText = true;
		curText.text ="<color=yellow>RICH</color><size=30><color=black>Some</color></size>";
	}
}
