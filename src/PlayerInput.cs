/*
 * Turns keyboard keys and on-screen race buttons into player actions. Each action has an On
 * method, wired to the UI in Start and to keys in Update. It drops input while the race UI is
 * paused, gates input on the tutorial guide, records the action to PlayerReplay and, for some
 * actions, syncs it over the PVP network. A matching Do method performs the effect through
 * PlayerController or the jump flags. Jump is not applied directly; it is published through
 * jumpBtnDown and JumpBtnUp for other code to poll.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {
    private PlayerController _playerController;
    private PlayerReplay _playerReplay;

    private KeyCode _startKey = KeyCode.W;
    private KeyCode _jumpKey = KeyCode.Space;
    private KeyCode _nitroKey = KeyCode.A;
    private KeyCode _leftKey = KeyCode.LeftArrow;
    private KeyCode _rightKey = KeyCode.RightArrow;

    /// <summary>
    /// Set only when a key press was accepted, so releasing a key whose press was ignored because
    /// its button was hidden produces no release action.
    /// </summary>
    private bool _isLeftDown;
    private bool _isRightDown;

	/// <summary>
	/// Time.time of the last accepted jump press, reset to 0 on release.
	/// </summary>
	private float fingerDownTime;

	[HideInInspector]
	public JumpBtnEvent jumpBtnDown{
		get;
		set;
	}
	
	[HideInInspector]
	public JumpBtnEvent JumpBtnUp{
		get;
		set;
	}

	/// <summary>
	/// Poll-style flags: isClick marks the press or release, and isUsed is reset to false each time
	/// a new one arrives.
	/// </summary>
	public class JumpBtnEvent{
		public bool isClick;
		public bool isUsed;
	}

    private float _lastGuideJumpTime;

    void Awake(){
		jumpBtnDown = new JumpBtnEvent ();
		JumpBtnUp = new JumpBtnEvent ();

        // Replaces the field initializers during Awake; SetBtnKey can change the keys afterwards.
        _startKey = GlobalConstant.StartKey;
        _jumpKey = GlobalConstant.JumpKey;
        _nitroKey = GlobalConstant.NitroKey;
        _leftKey = GlobalConstant.LeftKey;
        _rightKey = GlobalConstant.RightKey;
    }

    void Start() {
        _playerController = this.GetComponent<PlayerController>();
        _playerReplay = this.GetComponent<PlayerReplay>();

        // Only the local player's component subscribes to the race UI; other instances get no UI
        // callbacks.
        if (_playerController.racePlayerInfo.isPlayer)
        {
            UIRacePlayerController.Instance.AddJumpButton_Down(OnBtnJumpDown);
            UIRacePlayerController.Instance.AddJumpButton_Up(OnBtnJumpUp);
            UIRacePlayerController.Instance.AddItemOption_PointClick(OnBtnItemDown);
            UIRacePlayerController.Instance.AddStartButton_Down(OnBtnStartDown);
            UIRacePlayerController.Instance.AddLeftButton_Down(OnBtnLeftDown);
            UIRacePlayerController.Instance.AddLeftButton_Up(OnBtnLeftUp);
            UIRacePlayerController.Instance.AddRightButton_Down(OnBtnRightDown);
            UIRacePlayerController.Instance.AddRightButton_Up(OnBtnRightUp);
            UIRacePlayerController.Instance.AddNitroButton_Down(OnBtnNitroDown);
            UIRacePlayerController.Instance.AddNitroButton_Up(OnBtnNitroUp);
        }		
    }

    /// <summary>
    /// The local player's keys press the race buttons they stand for, while those buttons are shown.
    /// </summary>
    void Update() {
        if (!_playerController.isPlayer)
            return;
        UIRacePlayerController ui = UIRacePlayerController.Instance;
        // Start fires only while its button is visible and enabled; the jump and nitro releases
        // below fire whether or not their buttons are visible.
        if (Input.GetKeyDown(_startKey) && ui.btnStart.gameObject.activeInHierarchy && ui.btnStart.IsEnable)
            OnBtnStartDown();
        if (Input.GetKeyDown(_jumpKey) && ui.btnJump.gameObject.activeInHierarchy)
            OnBtnJumpDown();
        if (Input.GetKeyUp(_jumpKey))
            OnBtnJumpUp();
        if (Input.GetKeyDown(_leftKey) && ui.curveQTE_Imp.leftOptionBtn.gameObject.activeInHierarchy)
        {
            _isLeftDown = true;
            OnBtnLeftDown();
        }
        if (Input.GetKeyUp(_leftKey) && _isLeftDown)
        {
            _isLeftDown = false;
            OnBtnLeftUp();
        }
        if (Input.GetKeyDown(_rightKey) && ui.curveQTE_Imp.rightOptionBtn.gameObject.activeInHierarchy)
        {
            _isRightDown = true;
            OnBtnRightDown();
        }
        if (Input.GetKeyUp(_rightKey) && _isRightDown)
        {
            _isRightDown = false;
            OnBtnRightUp();
        }
        if (Input.GetKeyDown(_nitroKey) && ui.nitroModule_Imp.IsCanNitro())
            OnBtnNitroDown();
        if (Input.GetKeyUp(_nitroKey))
            OnBtnNitroUp();
	}

	void LateUpdate(){
		// A release stays flagged only until this component's next LateUpdate, so readers must
		// check it before then.
		if(JumpBtnUp.isClick)
    		JumpBtnUp.isClick = false;
	}

	/// <summary>
	/// Seconds the jump button has been held. After DoBtnJumpUp sets fingerDownTime to 0, this
	/// equals Time.time.
	/// </summary>
	public float getFingerDownTimeDiff() {
		return Time.time - fingerDownTime;
	}

    public void OnBtnStartDown()
    {
        if (RaceManager.getInstance().isPause4UI)
            return;

        if (_playerController.isPlayer && GuideManager.getInstance().isInGuide)
        {
            // During the guide, a press counts only while Time.timeScale is 0. It then calls
            // DoGuide(0) and still performs the action; otherwise the press is dropped.
            if (Time.timeScale == 0) //guild
            {
                GuideManager.getInstance().DoGuide(0);
            }
            else //cur is guide not good, then return
            {
                return;
            }
        }

        DoBtnStartDown();
        // Recording and PVP sync happen after the effect, and only for presses that were accepted.
        if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
        {
            _playerReplay.AddAct(PlayerActType.BtnStartDown);
        }
        if (RaceManager.getInstance().raceInfo.raceType == RaceType.PVP)
        {
            PVPNetwork.getInstance().DoSyncAction(PlayerActType.BtnStartDown);
        }
    }

    public void DoBtnStartDown()
    {
        _playerController.StartRun(false);
    }

    /// <summary>
    /// Throwing an item is neither recorded for replay nor synced over PVP.
    /// </summary>
    public void OnBtnItemDown()
    {
        if (RaceManager.getInstance().isPause4UI)
            return;

        DoBtnItemDown();
    }

    public void DoBtnItemDown()
    {
        _playerController.PlayerThrow();
    }

    public void OnBtnJumpDown()
    {
        if (RaceManager.getInstance().isPause4UI)
            return;

        if (_playerController.isPlayer)
        {
            // Example: after a guided jump at t=10.0, a press at 10.4 is ignored and one at 10.7
            // goes through.
            if (GuideManager.getInstance().isJumpGapLimit)
            {
                if (Time.time - _lastGuideJumpTime < 0.6f)
                    return;
            }

            if (GuideManager.getInstance().isInGuide)
            {
                if (Time.timeScale == 0) //guild
                {
                    GuideManager.getInstance().DoGuide(0);
                    // Only guided jumps set this time, so the gap limit is measured from the last
                    // guide step.
                    _lastGuideJumpTime = Time.time;
                }
                else //cur is guide not good, then return
                {
                    return;
                }
            }
        }

        // Jump presses are recorded for replay but are not sent over PVP.
        DoBtnJumpDown();
        if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
        {
            _playerReplay.AddAct(PlayerActType.BtnJumpDown);
        }
    }

	public void DoBtnJumpDown(){
		// A new press marks the down event unconsumed and cancels any pending release.
		jumpBtnDown.isClick = true;
		jumpBtnDown.isUsed = false;
		JumpBtnUp.isClick = false;
		fingerDownTime = Time.time;
	}

    public void OnBtnJumpUp()
    {
        if (RaceManager.getInstance().isPause4UI)
            return;

        if (_playerController.isPlayer)
        {
            //longer guide
            if (!GuideManager.getInstance().isInGuide && GuideManager.getInstance().isLongTap)
            {
                // Outside the guide, a long-tap lesson on the jump button shows guide 100599 and
                // swallows the release. DoBtnJumpUp then does not run, so jumpBtnDown.isClick
                // stays true.
                if (GuideManager.getInstance().curFingerPosType == GuideManager.FingerPosType.Jump)
                {
                    GuideManager.getInstance().ShowGuide(100599, true);
                    return;
                }
            }
        }

        DoBtnJumpUp();
        if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
        {
            _playerReplay.AddAct(PlayerActType.BtnJumpUp);
        }
    }

	public void DoBtnJumpUp(){
		jumpBtnDown.isClick = false;
		JumpBtnUp.isClick = true;
		JumpBtnUp.isUsed = false;
        fingerDownTime = 0;
	}

    public void OnBtnLeftDown()
    {
        if (RaceManager.getInstance().isPause4UI)
            return;

        if (_playerController.isPlayer)
        {
            if (GuideManager.getInstance().isInGuide)
            {
                if (Time.timeScale == 0) //guild
                {
                    GuideManager.getInstance().DoGuide(0);
                }
                else //cur is guide not good, then return
                {
                    return;
                }
            }

            // Only the local player's QTE widget registers the press; the controller effect below
            // runs for every caller that gets this far.
            UIRacePlayerController.Instance.curveQTE_Imp.OnQteBtnClick();
        }

        DoBtnLeftDown();
        if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
        {
            _playerReplay.AddAct(PlayerActType.BtnLeftDown);
        }
    }

    public void DoBtnLeftDown()
    {
        _playerController.DoCurveQTEBase();
    }

    public void OnBtnLeftUp()
    {
        if (RaceManager.getInstance().isPause4UI)
            return;

        if (_playerController.isPlayer)
        {
            //longer guide
            if (!GuideManager.getInstance().isInGuide && GuideManager.getInstance().isLongTap)
            {
                if (GuideManager.getInstance().curFingerPosType == GuideManager.FingerPosType.Left)
                {
                    GuideManager.getInstance().ShowGuide(102198, true);
                    return;
                }
            }

            // During the curve guide, releases are ignored entirely.
            if (GuideManager.getInstance().isCurveGuide)
                return;

            if (GuideManager.getInstance().isInGuide)
            {
                // When the guide waits for a release on the left button, this release advances it
                // and then carries on.
                if (GuideManager.getInstance().curFingerType == GuideManager.FingerType.RELEASE)
                {
                    if (GuideManager.getInstance().curFingerPosType == GuideManager.FingerPosType.Left)
                    {
                        GuideManager.getInstance().DoGuide(0);
                    }
                }
            }
        }

        // The flag is false here for the left button and true in OnBtnRightUp for the right one.
        QTEResult result = UIRacePlayerController.Instance.curveQTE_Imp.OnQteBtnUp(false);
        // A None result ends here, so nothing is applied, recorded or synced.
        if (result == QTEResult.None)
            return;

        DoBtnLeftUp(result);
        if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
        {
            _playerReplay.AddAct(PlayerActType.BtnLeftUp, result);
        }
        if (RaceManager.getInstance().raceInfo.raceType == RaceType.PVP)
        {
            PVPNetwork.getInstance().DoSyncAction(PlayerActType.BtnLeftUp, result);
        }
    }

    public void DoBtnLeftUp(QTEResult result)
    {
        // The local player also scores and sees the result, while any other controller runs only
        // DoCurveQTEExtra with the given result.
        if (_playerController.isPlayer)
        {
            DoCurveResult(result);
        }
        else
        {
            _playerController.DoCurveQTEExtra(result);
        }           
    }

    public void OnBtnRightDown()
    {
        if (RaceManager.getInstance().isPause4UI)
            return;

        if (_playerController.isPlayer)
        {
            if (GuideManager.getInstance().isInGuide)
            {
                if (Time.timeScale == 0) //guild
                {
                    GuideManager.getInstance().DoGuide(0);
                }
                else //cur is guide not good, then return
                {
                    return;
                }
            }

            UIRacePlayerController.Instance.curveQTE_Imp.OnQteBtnClick();
        }

        DoBtnRightDown();
        if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
        {
            _playerReplay.AddAct(PlayerActType.BtnRightDown);
        }
    }

    public void DoBtnRightDown()
    {
        _playerController.DoCurveQTEBase();
    }

    public void OnBtnRightUp()
    {
        if (RaceManager.getInstance().isPause4UI)
            return;

        if (_playerController.isPlayer)
        {
            //longer guide
            if (!GuideManager.getInstance().isInGuide && GuideManager.getInstance().isLongTap)
            {
                if (GuideManager.getInstance().curFingerPosType == GuideManager.FingerPosType.Right)
                {
                    GuideManager.getInstance().ShowGuide(102199, true);
                    return;
                }
            }

            if (GuideManager.getInstance().isCurveGuide)
                return;

            if (GuideManager.getInstance().isInGuide)
            {
                if (GuideManager.getInstance().curFingerType == GuideManager.FingerType.RELEASE)
                {
                    if (GuideManager.getInstance().curFingerPosType == GuideManager.FingerPosType.Right)
                    {
                        GuideManager.getInstance().DoGuide(0);
                    }
                }
            }
        }

        QTEResult result = UIRacePlayerController.Instance.curveQTE_Imp.OnQteBtnUp(true);
        DoBtnRightUp(result);
        if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
        {
            _playerReplay.AddAct(PlayerActType.BtnRightUp, result);
        }
        if (RaceManager.getInstance().raceInfo.raceType == RaceType.PVP)
        {
            PVPNetwork.getInstance().DoSyncAction(PlayerActType.BtnRightUp, result);
        }
    }

    public void DoBtnRightUp(QTEResult result)
    {
        if (_playerController.isPlayer)
        {
            DoCurveResult(result);
        }
        else
        {
            _playerController.DoCurveQTEExtra(result);
        }
    }

    private void DoCurveResult(QTEResult result)
    {
        // The pineapple count and its score come from the QTE result; only Perfect and Good also
        // show a result popup.
        int fruitScore = _playerController.racePlayerInfo.AddFruitCount(result, FruitType.Pineapple);
        _playerController.AddScore(fruitScore);
        if (result == QTEResult.Perfect || result == QTEResult.Good)
        {
            UIRacePlayerController.Instance.ShowQTEResult(result, QTEInfoType.Curve);
        }

        _playerController.DoCurveQTEExtra(result);
    }

    public void OnBtnNitroDown()
    {
        if (RaceManager.getInstance().isPause4UI)
            return;

        if (_playerController.isPlayer && GuideManager.getInstance().isInGuide)
        {
            if (Time.timeScale == 0) //guild
            {
                GuideManager.getInstance().DoGuide(0);
            }
            else //cur is guide not good, then return
            {
                return;
            }
        }

        // Nitro starts only for the local player, and never while stuck at an obstacle, climbing
        // or in any of the three hit states. The press goes to the UI nitro module, and
        // DoBtnNitroDown is not called on this path.
        if (_playerController.isPlayer && _playerController.playerState != PlayerState.ObstacleStay && _playerController.playerState != PlayerState.Climbing &&
            _playerController.playerState != PlayerState.Hit01 && _playerController.playerState != PlayerState.Hit02 && _playerController.playerState != PlayerState.Hit03)
        {
            UIRacePlayerController.Instance.nitroModule_Imp.OnNitroRelease();
            if (RaceScene.getInstance().isRecordAct)
            {
                _playerReplay.AddAct(PlayerActType.NitroStart);
            }
        }
    }

    /// <summary>
    /// Starts nitro on the controller directly, without the pause, guide or state checks that
    /// OnBtnNitroDown applies.
    /// </summary>
    public void DoBtnNitroDown()
    {
        _playerController.StartNitro();
    }

    public void OnBtnNitroUp()
    {
        if (RaceManager.getInstance().isPause4UI)
            return;

        // Only the local player's release has any effect; for any other caller the method returns
        // after the pause check.
        if (_playerController.isPlayer)
        {
            //longer guide
            if (!GuideManager.getInstance().isInGuide && GuideManager.getInstance().isLongTap)
            {
                if (GuideManager.getInstance().curFingerPosType == GuideManager.FingerPosType.Nitro)
                {
                    GuideManager.getInstance().ShowGuide(100699, true);
                    return;
                }
            }

            UIRacePlayerController.Instance.nitroModule_Imp.StopNitroEffect();

            // NitroEnd is recorded after the effect has been stopped.
            if (RaceScene.getInstance().isRecordAct)
            {
                _playerReplay.AddAct(PlayerActType.NitroEnd);
            }
        }			
    }

    public void DoBtnNitroUp()
    {
        _playerController.StopNitro();
    }

    //for set key
    public void SetBtnKey(KeyCode startKey, KeyCode jumpKey, KeyCode nitroKey, KeyCode leftKey, KeyCode rightKey)
    {
        // New keys take effect from the next Update.
        _startKey = startKey;
        _jumpKey = jumpKey;
        _nitroKey = nitroKey;
        _leftKey = leftKey;
        _rightKey = rightKey;
    }

    public KeyCode[] GetBtnKey()
    {
        // Same order as SetBtnKey's parameters: start, jump, nitro, left, right.
        return new KeyCode[] { _startKey, _jumpKey, _nitroKey, _leftKey, _rightKey };
    }
}
