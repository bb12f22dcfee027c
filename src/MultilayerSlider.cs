/*
 * Shows a percent as stacked bar layers from sliderBgList. percent × Count picks the top layer
 * sprite and the layer below it as the background, and the fraction left over fills the slider.
 * SetSliderValueWithAni raises the value in steps through a coroutine, and StopSliderAni stops the
 * current one.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MultilayerSlider : MonoBehaviour {

	public Slider slider;
	public Image topBg;
	public Image secendBg;
	public Text value;

	public List<Sprite> sliderBgList;
	[SerializeField]
	private float minValue;

	Coroutine tmpAniCor;
	float curPercent;

	public void SetSliderValue(float percent, string val)
	{
		// With 4 layers and percent 0.6: Ceil(2.4) = 3, so frontValue is 2, backValue 1 and the
		// slider shows 0.4. Percent 0.5 gives frontValue 1 with a full slider.
		int frontValue = (int)Mathf.Ceil(sliderBgList.Count * percent);
		if(frontValue > 0)
		{
			frontValue--;
		}
		int backValue = frontValue - 1;
		// Nonzero values never fall below minValue, so a new layer's bar is never shown empty.
		float sliderValue = percent == 0 ? 0 : Math.Max(minValue, percent * sliderBgList.Count - frontValue);
		slider.value = sliderValue;
		curPercent = percent;
		value.text = val;
		topBg.sprite = sliderBgList[frontValue];
		// On the first layer there is nothing beneath it, so the second background is hidden.
		if(backValue >= 0)
		{
			ExtensionFunction.Visible(secendBg, true);
			secendBg.sprite = sliderBgList[backValue];
		}else
		{
			ExtensionFunction.Visible(secendBg, false);
		}
	}

	public void SetSliderValueWithAni(float percent, string val)
	{
		StopSliderAni();
		// StartCoroutine can't run on an inactive object, so the value is set at once instead.
		if(gameObject.activeInHierarchy)
		{
			tmpAniCor = StartCoroutine(SliderAni(percent, val));
		}else
		{
			SetSliderValue(percent, val);
		}
	}

	IEnumerator SliderAni(float percent, string val)
	{
		// It steps by 0.05 every 0.1 s, and ends by setting the exact value, at once when the
		// target is not above the current overall percent + 0.05.
		while(percent > curPercent + 0.05f)
		{
			// SetSliderValue writes curPercent, and that is what moves this loop forward.
			SetSliderValue(curPercent + 0.05f, val);
			yield return new WaitForSeconds(0.1f);
		}
		SetSliderValue(percent, val);
	}

	public void StopSliderAni()
	{
		// Only the last started animation is tracked; stopping it keeps two from stepping at once.
		if(tmpAniCor != null)
		{
			StopCoroutine(tmpAniCor);
		}
	}
}
