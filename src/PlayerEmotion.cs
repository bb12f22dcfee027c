/*
 * Swaps a character's facial expression by sliding the texture offset of the mesh's second
 * material across a 4-by-2 grid of faces, one cell for each emotion index from 0 to 7. Callers
 * choose the index directly, at random, from the race state or from a stored default, and every
 * path ends in UpdateEmotionMat, which skips repeats and toggles an extra mesh for two rabbit ids.
 * An "act" emotion also fires the animator trigger and stays on screen through state-driven
 * updates until ShowDefaultEmotion or a forced state replaces it.
 */
using UnityEngine;

public class PlayerEmotion : MonoBehaviour {
	public SkinnedMeshRenderer meshRenderer;
    public GameObject extraMeshRenderer;

	public bool isFriend;

	private PlayerController _playerController;
	private Animator _animator;

    /// <summary>
    /// Index of the face now shown. Because it starts at 0, a first request for index 0 changes
    /// nothing.
    /// </summary>
    private int _curEmotion;
	/// <summary>
	/// True while an emotion shown with the animator trigger is active; it stops
	/// ShowEmotionWithState from falling back to the default face.
	/// </summary>
	private bool _isActEmotion;
    private PlayerState _curState;
    private int _readyEmotion;
    private int _rabbitId;
    private int _defaultEmotionType;

	private void Awake () {
        _curEmotion = 0;
        _isActEmotion = false;
		if (isFriend) {
			// The literal 0 is an int, so this call picks the overload that takes a rabbit id, not
			// the bool one; friends never look up the controller or the animator.
			ShowEmotion (7, 0);
		}
		else {
			Transform playerModelObj = this.transform.FindChild("PlayerModel");
			if (playerModelObj != null) {
				_animator = playerModelObj.GetComponent<Animator>();
			}
			_playerController = this.transform.GetComponent<PlayerController> ();
		}
        // Random.Range with ints excludes the upper bound, so the face used in the ready states is
        // one of 1 to 5.
        _readyEmotion = Random.Range(1, 6);
	}

    public void SetDefaultEmotion(int emotionType)
    {
        _defaultEmotionType = emotionType;
    }

	public void ShowEmotion(int emotionType, bool isAct = true) {
		if (_playerController.playerState == PlayerState.NitroCore01 || meshRenderer == null)
			return;

        _rabbitId = _playerController.racePlayerInfo.rabbitBase.rabbitId;

		UpdateEmotionMat (emotionType);

		// act emotion
		if (isAct) {
            _isActEmotion = true;
            _animator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_EMOTION);
		}
	}

    public void ShowEmotion(int emotionType, int rabbitId)
    {
        if (meshRenderer == null)
            return;

        _rabbitId = rabbitId;

        UpdateEmotionMat(emotionType);
    }

    public void ShowDefaultEmotion()
    {
        if (meshRenderer == null)
            return;

        if (_isActEmotion) {
            _isActEmotion = false;
            UpdateEmotionMat(_defaultEmotionType);
        }
    }

    public void ShowRandomEmotion(int rabbitId)
    {
        if (meshRenderer == null)
            return;

        _rabbitId = rabbitId;
       
        int emotionType = Random.Range(1, 7);
        UpdateEmotionMat(emotionType);
    }

	public void ShowEmotionWithState(PlayerState state) {
		if (meshRenderer == null)
			return;
        _rabbitId = _playerController.racePlayerInfo.rabbitBase.rabbitId;

		if (state == PlayerState.FinishRaceWin) {
			UpdateEmotionMat(5);
            _isActEmotion = false;
		} else if (state == PlayerState.FinishRaceLose || state == PlayerState.ShowDead) {
			UpdateEmotionMat(7);
            _isActEmotion = false;
		} else if (state == PlayerState.ObstacleStay) {
            UpdateEmotionMat(6);
            _isActEmotion = false;
        } else if (state == PlayerState.ReadyMove || state == PlayerState.ReadyShow) {
			UpdateEmotionMat(_readyEmotion);
            _isActEmotion = false;
		} else if (!_isActEmotion) {
            UpdateEmotionMat(_defaultEmotionType);
        }			
    }

    private void UpdateEmotionMat(int emotionType)
    {
        // A renderer with a single material has no face slot at index 1, so nothing is done.
        if (_curEmotion == emotionType || meshRenderer.materials.Length == 1)
            return;        

        // For these two ids the extra mesh is switched on first, then switched off again by the
        // emotion branches below that hide it.
        if (_rabbitId == 14 ||_rabbitId == 11)
        {
            this.extraMeshRenderer.SetActive(true);
        }
        // Stored before the branches, so an index outside 0 to 7 is still remembered while the
        // texture stays as it was.
        _curEmotion = emotionType;

        // Columns step by 0.25 and rows by 0.5: indices 0 to 3 use y 0 and indices 4 to 7 use y
        // 0.5, so index 6 gives (0.5, 0.5).
        if (emotionType == 0)
            meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.0f, 0));
        else if (emotionType == 1)
        {
            if (_rabbitId == 11)
            {
                this.extraMeshRenderer.SetActive(false);
            }
            meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.25f, 0));
        }
        else if (emotionType == 2)
            meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.5f, 0));
        else if (emotionType == 3)
        {
            if (_rabbitId == 11)
            {
                this.extraMeshRenderer.SetActive(false);
            }
            meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.75f, 0));
        }
        else if (emotionType == 4)
        {
            if (_rabbitId == 14)
            {
                this.extraMeshRenderer.SetActive(false);
            }
            meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.0f, 0.5f));
        }
        else if (emotionType == 5)
            meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.25f, 0.5f));
        else if (emotionType == 6)
        {
            if (_rabbitId == 11 ||  _rabbitId == 14)
            {
                this.extraMeshRenderer.SetActive(false);
            }
            meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.5f, 0.5f));
        }
        else if (emotionType == 7)
            meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.75f, 0.5f));
    }
}
