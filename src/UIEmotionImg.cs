using UnityEngine;

public class UIEmotionImg : MonoBehaviour {
    UICombo _uiCombo;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    //Animation event
    public void ChangeCryEmotion() {
        UIRacePlayerController.Instance.uiCombo.ChangeEmotion(0);
    }

    //Animation event
    public void FinishDrop() {
        gameObject.SetActive(false);
    }
}
