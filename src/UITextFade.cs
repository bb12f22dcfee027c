/*
 * Fades the attached Text's alpha to 0.3 over one second and back, repeating forever with a
 * DOTween yoyo loop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UITextFade : MonoBehaviour
{
	private Text text;

	private void Awake()
	{
		this.text = base.GetComponent<Text>();
	}

	private void Start()
	{
		this.text.DOFade(0.3f, 1f).SetLoops(-1, LoopType.Yoyo);
	}

	private void Update()
	{
	}
}
