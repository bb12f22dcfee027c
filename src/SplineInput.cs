/*
 * Drives a racer along a spline path by feeding a horizontal direction into the CharacterMotor
 * each frame. Update picks one mode from the race state: walk to a lane on the starting line,
 * follow waypoints while racing, or follow lane-offset waypoints while waiting after the finish.
 * Both follow modes advance through NextWaypoint, which adds up distance, counts KEY waypoints and
 * fires each waypoint's events. At the end of the list, FinishOneLoop either swaps in the next
 * path (Endless races) or counts a lap. SetWaypointsName must run before Update, because it is the
 * only place the player controller and waypoint lists are assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Uses GetComponent for the CharacterMotor, PlayerController and PlayerEffectController, so all
/// three must be on the same GameObject.
/// </summary>
public class SplineInput : MonoBehaviour {
	
	private CharacterMotor _motor;
	/// <summary>
	/// Assigned only in SetWaypointsName, and Update dereferences it on every frame.
	/// </summary>
	private PlayerController _playerController;
	private PlayerEffectController _playerEffectController;
	
	/// <summary>
	/// Taken from the path parent's GameObject name and passed to ObstacleManager, which uses it to
	/// scope obstacle show and hide calls.
	/// </summary>
	public string waypointsName;
	[HideInInspector]
	public SplinePathWaypoints waypointParent;
	[HideInInspector]
	public List<AIWaypoint> waypointList;
	[HideInInspector]
	public List<SplineKeyInfo> keyInfoList;
	/// <summary>
	/// Index of the waypoint being steered toward. It briefly equals waypointList.Count when a loop
	/// ends, until FinishOneLoop resets it to 0.
	/// </summary>
	public int currentWaypointIndex;
	[HideInInspector]
	public float totalDist;
	/// <summary>
	/// Counts KEY waypoints passed on this loop. FinishOneLoop resets it, and PutPlayerToKeyWp sets
	/// it to keyIndex + 1.
	/// </summary>
	public int currentKeyWaypointIndex;
	/// <summary>
	/// Lap counter that starts at 1; FinishOneLoop increments it only in non-Endless races.
	/// </summary>
	public int wpLoopCount = 1;
	/// <summary>
	/// Stays true until the first FinishOneLoop. At index 0 it stops NextWaypoint and
	/// GetDistanceToPrevWp from using the wrap-around segment from the last waypoint.
	/// </summary>
	private bool _isFisrtLoop = true;
	private int _currentSectionIndex = -1;
    /// <summary>
    /// Cleared when a non-looping path ends outside Endless mode. Nothing in this class sets it
    /// back, so AI stops steering for good.
    /// </summary>
    private bool _isAI = true;
	
	/// <summary>
	/// Overwrites any inspector value of wpLoopCount with 1.
	/// </summary>
	void Awake(){
		currentWaypointIndex = 0;
		currentKeyWaypointIndex = 0;
		wpLoopCount = 1;
		_motor = GetComponent<CharacterMotor>();
	}
	
	/// <summary>
	/// Makes PlayReadyMove fire only once; it is never reset here.
	/// </summary>
	bool _isReadyMove = false;
	/// <summary>
	/// Height is ignored, and arrival means within 0.1 units (squared distance below 0.01). For
	/// example, an offset of (0.05, 0, 0.05) has a squared distance of 0.005, so it counts as
	/// arrived and the motor input is zeroed.
	/// </summary>
	public bool MoveToWaypoint(Vector3 waypointPos){
		Vector3 waypointXZPos =waypointPos;
		Vector3 dir = waypointXZPos - transform.position;
		dir.y = 0;
		
		if (dir.sqrMagnitude < 0.01){
			_motor.inputMoveDirection =  Vector3.zero;
			return true;
		}
		else
		{
			_motor.inputMoveDirection =  dir.normalized;
			StartLineLookAt(waypointPos);
			return false;
		}
	}
	
	/// <summary>
	/// Faces a point one unit past the target along the first waypoint's forward axis, at the
	/// character's own height, so the character stays level and ends up pointing down the track.
	/// </summary>
	public void StartLineLookAt(Vector3 waypointPos){
		Vector3 waypointXZPos =waypointPos;
		
		Transform firstWpTrans = GetWaypointByIndex(0).transform;
		waypointXZPos += firstWpTrans.forward;
		transform.LookAt(new Vector3(waypointXZPos.x, transform.position.y, waypointXZPos.z));	
	}
	
	/// <summary>
	/// Holds the most recently spawned teleport effect. Each spawn in GenTrafficSigns overwrites
	/// it, and NextWaypoint despawns it when the player passes a teleport waypoint.
	/// </summary>
	Transform _teleportTrans;
	/// <summary>
	/// Starts at 0 and eases toward 2 in AI4FinishWaiting.
	/// </summary>
	float finishWidth;
	
	/// <summary>
	/// The branches are exclusive and checked in order: the ready-move walk, then racing, then
	/// finish waiting.
	/// </summary>
	void Update () {
		if(RaceScene.getInstance().raceInfo.raceState == RaceState.ReadyMove &&
		   _playerController.playerState == PlayerState.ReadyMove){
			if(!_isReadyMove){
				_playerController.PlayReadyMove();
				_isReadyMove = true;
			}
			// Computes the lane spot on the line through waypoint 0 for this racer's trackId.
			Vector3 pos = BpUtil.GetStartingLinePos(waypointList[0].transform, 
			                                        _playerController.racePlayerInfo.trackId);
			bool isMoveFinish = MoveToWaypoint(pos);
			// Ends the ready move on arrival; for the local player it also places the first
			// traffic signs.
			if(isMoveFinish){
				_playerController.FinishReadyMove(false);
				if (_playerController.isPlayer)
		        {
		            InitTrafficSigns();
		        }
		    }
		}
		else if(_playerController.racePlayerInfo.isStart &&
			!_playerController.racePlayerInfo.isFinish){
			AI();
		}
		// Finish waiting
        else if (_playerController.racePlayerInfo.isFinishWaiting)
        {
            AI4FinishWaiting();
        }
	}
	
	/// <summary>
	/// Binds this racer to a path. FinishOneLoop calls it again in Endless races to switch to the
	/// next path.
	/// </summary>
	public void SetWaypointsName(SplinePathWaypoints wpParent){
		waypointsName = wpParent.gameObject.name;
		waypointParent = wpParent;
		_playerController = GetComponent<PlayerController>();
		_playerEffectController = GetComponent<PlayerEffectController>();
		
		waypointList = waypointParent.allWpGoList;
		keyInfoList = waypointParent.keyInfoList;
	}

	/// <summary>
	/// Removes the component of v that lies along normal.
	/// </summary>
	private Vector3 ProjectOntoPlane(Vector3 v, Vector3 normal) {
		return v - Vector3.Project(v, normal);
	}
	
	/// <summary>
	/// Turns from toward to by at most angle degrees. For example, with vectors 90° apart and angle
	/// 30, value is 1/3.
	/// </summary>
	private Vector3 ConstantSlerp(Vector3 from, Vector3 to, float angle)
	{
		float value = Mathf.Min(1, angle / Vector3.Angle(from, to));
		return Vector3.Slerp(from, to, value);
	}
	
	/// <summary>
	/// Steers toward the current waypoint and first skips any waypoints already behind or crossed.
	/// </summary>
	void AI(){
        if (!_isAI)
        {
            return;
        }
		if(currentWaypointIndex < waypointList.Count){
			Transform wpTrans = waypointList[currentWaypointIndex].transform;
			Vector3 wpPos = wpTrans.position;
			
			Vector3 dir = wpPos - transform.position;
			if(!_playerController.isFixedFollowWP){
				dir.y = 0;
			}
			Vector3 localWPos = wpTrans.InverseTransformPoint(transform.position);
			// Dividing by 1 / localScale.z multiplies by the waypoint's own z scale. This undoes
			// that scale from the inverse transform, so a positive relativeZ means the character
			// is past the waypoint's plane.
			float relativeZ = localWPos.z / (1 / wpTrans.localScale.z);
			
			int count = 0;
			float dot = Vector3.Dot(transform.forward, dir.normalized);
			// Advances while the waypoint is behind the heading or the character is within 0.2 of
			// its plane. For example, with scale.z 2 and a local z of -0.05, relativeZ is -0.1, so
			// the waypoint counts as passed. The count check allows at most 16 advances per frame.
			while (dot < 0 || relativeZ >= -0.2) {
				NextWaypoint();
				// At the end of the list, a non-looping path stops the AI, except in Endless
				// races, where FinishOneLoop has already loaded the next path.
				if (currentWaypointIndex >= waypointList.Count){
					bool isNextWps = FinishOneLoop();
					if(isNextWps == false){
                        if (RaceScene.getInstance().raceInfo.raceType != RaceType.Endless)
                        {
                            _isAI = false;
                        }
						return;
					}
				}
				
				// After FinishOneLoop the index is 0, and in Endless races waypointList may be a
				// new path.
				wpTrans = waypointList[currentWaypointIndex].transform;
				wpPos = wpTrans.position;
			
				dir = wpPos - transform.position;
				if(!_playerController.isFixedFollowWP){
					dir.y = 0;
				}
				dot = Vector3.Dot(transform.forward, dir.normalized);
				localWPos = wpTrans.InverseTransformPoint(transform.position);
				relativeZ = localWPos.z / (1 / wpTrans.localScale.z);
				count++;
				if(count > 15){
					break;
				}
			}
			
			float angleBetwee = Vector3.Angle (transform.forward, dir);
			// During the start phase the turn toward the path is eased. With one racer, easing
			// lasts while the index is 3 or less. Otherwise, tracks in the lower half (trackId <=
			// count / 2, so tracks 1 and 2 of 4, or of 5) keep easing while the target is to their
			// left, and the other tracks while it is to their right.
			if(currentKeyWaypointIndex <= 1 && _playerController.racePlayerInfo.isJustStart){
				bool stillTooRotate = false;
				float dirFloatNoPos = AngleDir(transform.forward, dir, transform.up);
				if(RaceScene.getInstance().raceInfo.totalPlayerCount == 1){
					if(currentWaypointIndex > 3 || currentKeyWaypointIndex > 1){
						stillTooRotate = false;
					}
					else{
						stillTooRotate = true;
					}
				}
				else{
					if(_playerController.racePlayerInfo.trackId <= RaceScene.getInstance().raceInfo.totalPlayerCount/2){
						if(dirFloatNoPos < 0){
							stillTooRotate = true;
						}
					}
					else{
						if(dirFloatNoPos > 0){
							stillTooRotate = true;
						}
					}
				}
				
				if(stillTooRotate){
					// Blends the heading toward dir by 5 * deltaTime, which is about 0.083 at 60
					// fps, so the turn takes several frames.
					dir = Vector3.Lerp(transform.forward, dir, 5 * Time.deltaTime);
				}
				else{
					// The start phase ends for good, and the local player's camera switches to
					// following the waypoints.
					_playerController.racePlayerInfo.isJustStart = false;
					if(_playerController.isPlayer){
						RaceScene.getInstance().cameraLeaderController.RunFollowWP();
						RaceScene.getInstance().cameraController.ResetCamera(0.0f);
					}
				}
			}
			
			_motor.inputMoveDirection = dir.normalized;
			
			// Quaternion.LookRotation with a zero vector is skipped.
			if (dir != Vector3.zero) {
				Quaternion targetRotation = Quaternion.LookRotation (dir);
				transform.rotation = Quaternion.Slerp (transform.rotation, targetRotation, 5.0f * Time.deltaTime);
			}
		}
		else{
			// The return value is ignored here, so reaching this branch does not clear _isAI.
			FinishOneLoop();
		}
	}
	
    /// <summary>
    /// Same steering scheme as AI, but it aims at this racer's lane spot beside each waypoint. The
    /// skip loop checks only whether the target is behind.
    /// </summary>
    void AI4FinishWaiting()
    {
        if (currentWaypointIndex < waypointList.Count)
        {
            Transform wpTrans = waypointList[currentWaypointIndex].transform;
            // Each frame closes 1.5 * deltaTime of the gap to 2. Starting from 0, the width is
            // about 1.55 after one second.
            finishWidth = Mathf.Lerp(finishWidth, 2.0f, 1.5f * Time.deltaTime);
            Vector3 pos = BpUtil.GetStartingLinePos(wpTrans, 
			                                        _playerController.racePlayerInfo.trackId, finishWidth);

            Vector3 dir = pos - transform.position;
            if (!_playerController.isFixedFollowWP)
            {
                dir.y = 0;
            }

            int count = 0;
            float dot = Vector3.Dot(transform.forward, dir.normalized);
            while (dot < 0)
            {
                NextWaypoint();
                if (currentWaypointIndex >= waypointList.Count)
                {
                    bool isNextWps = FinishOneLoop();
                    if (isNextWps == false)
                    {
                        if (RaceScene.getInstance().raceInfo.raceType != RaceType.Endless)
                        {
                            _isAI = false;
                        }
                        return;
                    }
                }

                wpTrans = waypointList[currentWaypointIndex].transform;
				// Waypoints reached inside the skip loop use the BpUtil overload without
				// finishWidth.
				pos = BpUtil.GetStartingLinePos(wpTrans, 
				                                _playerController.racePlayerInfo.trackId);

                dir = pos - transform.position;
                if (!_playerController.isFixedFollowWP)
                {
                    dir.y = 0;
                }
                dot = Vector3.Dot(transform.forward, dir.normalized);
                count++;
                if (count > 15)
                {
                    break;
                }
            }

            float angleBetwee = Vector3.Angle(transform.forward, dir);
			if(currentKeyWaypointIndex <= 1 && _playerController.racePlayerInfo.isJustStart){
                bool stillTooRotate = false;
                float dirFloatNoPos = AngleDir(transform.forward, dir, transform.up);
                if (RaceScene.getInstance().raceInfo.totalPlayerCount == 1)
                {
                    if (currentWaypointIndex > 3 || currentKeyWaypointIndex > 1)
                    {
                        stillTooRotate = false;
                    }
                    else
                    {
                        stillTooRotate = true;
                    }
                }
                else
                {
                    if (_playerController.racePlayerInfo.trackId <= RaceScene.getInstance().raceInfo.totalPlayerCount / 2)
                    {
                        if (dirFloatNoPos < 0)
                        {
                            stillTooRotate = true;
                        }
                    }
                    else
                    {
                        if (dirFloatNoPos > 0)
                        {
                            stillTooRotate = true;
                        }
                    }
                }

                if (stillTooRotate)
                {
                    // Uses a slower blend rate (3 * deltaTime) than the 5 used in AI.
                    dir = Vector3.Lerp(transform.forward, dir, 3 * Time.deltaTime);
                }
                else
                {
                    _playerController.racePlayerInfo.isJustStart = false;
                    if(_playerController.isPlayer){
                        RaceScene.getInstance().cameraLeaderController.RunFollowWP();
                        RaceScene.getInstance().cameraController.ResetCamera(0.0f);
                    }
                }
            }

            _motor.inputMoveDirection = dir.normalized;

            if (dir != Vector3.zero)
            {
                Quaternion targetRotation = Quaternion.LookRotation(dir);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 5.0f * Time.deltaTime);
            }
        }
        else
        {
            FinishOneLoop();
        }
    }
	
	/// <summary>
	/// Resets the indices for a new lap or path and returns whether to keep going: the isLoop flag
	/// of the bound parent, which in Endless races is the newly bound one. It reads raceInfo from
	/// RaceManager, while the rest of the class reads it from RaceScene.
	/// </summary>
	private bool FinishOneLoop(){
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
		if(raceInfo.raceType == RaceType.Endless){
			// Endless mode moves the scene and the obstacles to their next sets, clears the old
			// path and rebinds this racer to the new parent.
			string useWaypointsName = RaceScene.getInstance().UseNextWaypoints();
			ObstacleManager.getInstance().UseNextObsGroup();
			
			
			_playerController.racePlayerInfo.waypointsName = useWaypointsName;
			RaceScene.getInstance().ClearLastWp();
			SetWaypointsName(RaceScene.getInstance().waypointParent);
            if (_playerController.isPlayer)
            {
                InitTrafficSigns();
            }
		}
		else{
			if(_playerController.isPlayer){
				// For the player, shows obstacles for the first key range again for the new lap.
				ObstacleManager.getInstance().ShowObsWithKeyWpRange(0, 3);
			}
			
			wpLoopCount ++;
		}
		
		currentWaypointIndex = 0;
		currentKeyWaypointIndex = 0;
		//fire for UI about update wp loop count
		if(raceInfo.raceType != RaceType.Endless){
			UIRacePlayerController.Instance.UpdatePlayerProgress(_playerController.racePlayerInfo, currentWaypointIndex, wpLoopCount);
		}
		// From here on, index 0 counts the wrap-around segment.
		_isFisrtLoop = false;
		return waypointParent.isLoop;
	}
	
	/// <summary>
	/// lastWp is the waypoint being left. The distance added is the segment that ends at it; for
	/// example, leaving index 3 adds waypointList[2].distToNextWp.
	/// </summary>
	public void NextWaypoint(){
		AIWaypoint lastWp = waypointList[currentWaypointIndex];
		AIWaypoint lastuseWp;
		if(currentWaypointIndex == 0){
			lastuseWp = waypointList[waypointList.Count - 1];
		}
		else{
			lastuseWp = waypointList[currentWaypointIndex - 1];
		}
		//no need to calculate first
		if(!(_isFisrtLoop && currentWaypointIndex == 0)){
			totalDist += lastuseWp.distToNextWp;
		}
		currentWaypointIndex ++;
		// For the player, passing a KEY waypoint shows obstacles two keys ahead and hides those
		// two behind. For example, reaching key count 5 shows key 7 and hides key 3.
		if(lastWp.wpType == WaypointType.KEY){
			currentKeyWaypointIndex ++;
			if(_playerController.isPlayer){
				ObstacleManager.getInstance().ShowObsWithKeyWp(currentKeyWaypointIndex + 2, waypointsName);
				ObstacleManager.getInstance().HideObsWithKeyWp(currentKeyWaypointIndex - 2, waypointsName);
			}
		}
		
		if(lastWp.wpType == WaypointType.KEY ||
			lastWp.wpType == WaypointType.EVENT){
			
			//if speed limit, set it
            if (lastWp.speed > 0)
            {
                // Can only lower speed: with a limit of 20, a speed of 30 becomes 20, and a speed
                // of 15 stays 15.
                float newSpeed = Mathf.Min(lastWp.speed, _playerController.racePlayerInfo.curSpeed);
                _playerController.SetRacePlayerSpeed(newSpeed);
            }

            if (!_playerController.racePlayerInfo.isJustStart && _playerController.isPlayer)
            {
                RaceScene.getInstance().cameraController.AdjustCamera(lastWp.waypointCam);
            }
			
            // Non-PvP racers run the curve QTE steps; PvP opponents only stop their drift effect.
            if (!_playerController.isPVPOpp)
            {
                if (lastWp.curve.curveQTEUIOn)
                {
                    _playerController.ShowCurveQTEUI(lastWp);
                }

                if (lastWp.curve.curveQTEOn)
                {
                    _playerController.StartCurveQTE(lastWp);
                }

                if (lastWp.curve.curveQTEOff)
                {
                    _playerController.EndCurveQTE();
                }

                if (lastWp.curve.curveQTEUIOff)
                {
                    _playerController.HideCurveQTEUI(lastWp);
                }
            }
			else{
				if(lastWp.curve.curveQTEOff){
					_playerEffectController.DoEffectDrift(EffectOpType.Stop);
				}
				if(lastWp.curve.curveQTEUIOff){
					_playerEffectController.DoEffectDrift(EffectOpType.Stop);
				}
			}

			if(lastWp.fixedFollowWP){
				_playerController.StartFollowY(lastWp.speedFollowWP);
			}
			else{
				_playerController.EndFollowY();
			}
			
			// The trigger fires for the player, or for any racer outside a show level, and records
			// when it fired. In a show level the player's race UI is also shut down and the boss
			// attack starts.
			if(lastWp.triggerInfo.IsTurnOn()){
				//dont do jump for animation in computer... cos computers stop
				if(!_playerController.isShowLevel || _playerController.isPlayer){
					WpTriggerController.getInstance().GenObstacle(currentWaypointIndex,
					                                              currentKeyWaypointIndex,
					                                              lastWp.triggerInfo);
					lastWp.triggerInfo.lastTriggerTime = Time.time;
	                if (_playerController.isShowLevel)
	                {
	                    // air slidy case
	                    _playerController.CancelAirSlide();

	                    UIRacePlayerController.Instance.StopPlayerNitro();
	                    UIRacePlayerController.Instance.HideAllRaceUI();

	                    RaceScene.getInstance().DoBossAttack(currentKeyWaypointIndex);
	                }
				}
			}
			
			// teleportKeyWpIndex is one-based and 0 means none. The racer is moved to key index −
			// 1, raised by one unit.
			if(lastWp.teleportKeyWpIndex > 0){
				PutPlayerToKeyWp(lastWp.teleportKeyWpIndex - 1, Vector3.up);
                if (_playerController.isPlayer)
                {
                    if (_teleportTrans != null)
                    {
                        PoolManager.Pools[DalsarexConstant.BP_POOL].Despawn(_teleportTrans);
                        _playerEffectController.DoEffectTeleport();
                        AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_PORTAL, Camera.main.transform, 1f);
                    }
					_playerController.PlayerOffBoard(true);
					RaceScene.getInstance().cameraLeaderController.ForceFollowPlayer();
                }
			}

            if (_playerController.isPlayer)
            {
                if (lastWp.lockBtn)
                {
                    GuideManager.getInstance().LockBtn();
                }
                if (lastWp.hideNitroBar)
                {
                    GuideManager.getInstance().HideNitroBar();
                }
                if (lastWp.guideId != 0)
                {
                    GuideManager.getInstance().ShowGuide(lastWp.guideId, false);
                }
            }
		}

        if (_playerController.isPlayer)
        {
            // Places a sign a fixed number of waypoints ahead of the new index.
            int signIndex = currentWaypointIndex + DalsarexConstant.TRAFFIC_SIGN_PREDICTION_WP_COUNT;
            GenTrafficSigns(signIndex);
        }
		
		if(RaceManager.getInstance().raceInfo.raceType != RaceType.Endless){
			UIRacePlayerController.Instance.UpdatePlayerProgress(_playerController.racePlayerInfo, currentWaypointIndex, wpLoopCount);

			// Reports the new lap to the player controller only once the index is past 3, that is,
			// a few waypoints into the lap.
			if(_playerController.racePlayerInfo.curLoop < wpLoopCount && currentWaypointIndex > 3){
				_playerController.FinishOneLoop();
			}
		}
	}

    /// <summary>
    /// Calls GenTrafficSigns for indices 0 through TRAFFIC_SIGN_PREDICTION_WP_COUNT + 1 inclusive.
    /// </summary>
    private void InitTrafficSigns()
    {
        for (int i = 0; i <= DalsarexConstant.TRAFFIC_SIGN_PREDICTION_WP_COUNT + 1; i++)
        {
            GenTrafficSigns(i);
        }
    }

    /// <summary>
    /// Indices past the list are ignored, and only KEY or EVENT waypoints get signs. The order of
    /// priority is dangerous, then curve UI, then trigger. Each sign sits one unit to the
    /// waypoint's left and faces it horizontally.
    /// </summary>
    private void GenTrafficSigns(int signIndex)
    {
            if (signIndex < waypointList.Count)
            {
                AIWaypoint wp = waypointList[signIndex];
                if (wp.wpType == WaypointType.KEY ||
    			wp.wpType == WaypointType.EVENT)
                {
                    if (wp.isDangerous)
                    {
                        Transform signInst = PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Spawn(DalsarexConstant.PREFAB_TRAFFIC_SIGNS_NAME);
                        signInst.position = wp.transform.position + (-1 * wp.transform.right);
                        Vector3 trafficDir = wp.transform.position - signInst.position;
                        trafficDir.y = 0;
                        Quaternion lookRotation = Quaternion.LookRotation(trafficDir);
                        signInst.rotation = lookRotation;
                        signInst.SendMessage("Show", TrafficSignType.LAVA);
                    }
                    else if (wp.curve.curveQTEUIOn)
					{
					    Transform signInst = PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Spawn(DalsarexConstant.PREFAB_TRAFFIC_SIGNS_NAME);
					    signInst.position = wp.transform.position + (-1 * wp.transform.right);
					    Vector3 trafficDir = wp.transform.position - signInst.position;
					    trafficDir.y = 0;
					    Quaternion lookRotation = Quaternion.LookRotation(trafficDir);
					    signInst.rotation = lookRotation;
                        signInst.SendMessage("Show", TrafficSignType.CURVE);
					}
					else if (wp.triggerInfo.IsTurnOn())
					{
						Transform signInst = PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Spawn(DalsarexConstant.PREFAB_TRAFFIC_SIGNS_NAME);
						signInst.position = wp.transform.position + (-1 * wp.transform.right);
						Vector3 trafficDir = wp.transform.position - signInst.position;
						trafficDir.y = 0;
						Quaternion lookRotation = Quaternion.LookRotation(trafficDir);
						signInst.rotation = lookRotation;
						
						if(wp.triggerInfo.IsBarrel()){
							signInst.SendMessage("Show", TrafficSignType.BARREL);
						}
						else{
							signInst.SendMessage("Show", TrafficSignType.TURNON);
						}
					}
        
        			// The teleport effect is spawned separately from any sign and replaces the one
        			// held in _teleportTrans.
        			if(wp.teleportKeyWpIndex > 0){
            			//put effect on spline wayppoint. must fit parent track object rotation
        				_teleportTrans = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn("Effect_chengshi_rukou");
		        		_teleportTrans.position = wp.transform.position;
		        		_teleportTrans.localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));	
        			}
                }
            }
    }
	
    /// <summary>
    /// Returns without moving unless keyIndex is within keyInfoList and the waypoint after that
    /// key's startIndex exists. For example, keyIndex 2 with startIndex 40 gives a key count of 3
    /// and a waypoint index of 41.
    /// </summary>
    public void PutPlayerToKeyWp(int keyIndex, Vector3 diff)
    {
        if (keyIndex + 1 > keyInfoList.Count ||
            keyInfoList[keyIndex].startIndex + 1 >= waypointList.Count)
        {
            return;
        }
        SplineKeyInfo keyInfo = keyInfoList[keyIndex];

        transform.position = keyInfo.position + diff;
        currentKeyWaypointIndex = keyIndex + 1;
        currentWaypointIndex = keyInfo.startIndex + 1;
		
		if(_playerController.isPlayer){
			ObstacleManager.getInstance().ShowObsWithKeyWpRange(keyIndex, 4);
		}
		
        Transform wpTrans = waypointList[currentWaypointIndex].transform;
        Vector3 wpPos = wpTrans.position;

        Vector3 dir = wpPos - transform.position;
		if(!_playerController.isFixedFollowWP){
			dir.y = 0;
		}
        Quaternion newRot = Quaternion.LookRotation(dir);
        // The racer copies the target waypoint's rotation.
        transform.rotation = wpTrans.rotation;
    }
	
	/// <summary>
	/// Only moves the racer; the waypoint indices are left unchanged.
	/// </summary>
	public void PutPlayerToWp(int wpIndex, Vector3 diff){
		AIWaypoint wp = waypointList[wpIndex];

        transform.position = wp.transform.position + diff;
	}
	
	/// <summary>
	/// Spreads lanes over 2 units across waypoint 0, with track 1 furthest right. With 3 racers the
	/// interval is 1, so track 1 sits at +1, track 2 at the centre and track 3 at −1. A single
	/// racer stands on the waypoint.
	/// </summary>
	public Vector3 GetStartingLinePos(int trackId)
    {
        int totalPlayerCount = RaceScene.getInstance().raceInfo.totalPlayerCount;
        Vector3 pos;
        if (totalPlayerCount == 1)
        {
            pos = waypointList[0].transform.position;
        }
        else
        {
            float sumWidth = 2f;
            float trackInterval = sumWidth / (totalPlayerCount - 1);

            Vector3 curveRight = waypointList[0].transform.right;
			Vector3 firstPos = waypointList[0].transform.position + curveRight * sumWidth / 2;
			
            pos = firstPos - curveRight * (trackId - 1) * trackInterval;
        }
		return pos;
    }
	
	public AIWaypoint GetWaypointByIndex(int index){
		return waypointList[index];
	}
	
    /// <summary>
    /// Horizontal distance to the last passed waypoint, measured at that waypoint's height. At
    /// index 0 that is the final waypoint, except on the first loop, which returns 0.
    /// </summary>
    public float GetDistanceToPrevWp()
    {
        int realWpIndex = currentWaypointIndex;
        if (currentWaypointIndex == 0)
        {
            //already prcoess in NextWaypoint, ignore first case... hard code to 0
            //biggest meaning is avoid compare with last spline
            
			if(_isFisrtLoop){
				return 0;
			}
            // find last spline(current wp), so we need previous waypoint of currentwp
			realWpIndex = waypointList.Count - 1;
        }
        else
        {
            realWpIndex = realWpIndex - 1;
        }

        Transform wpTrans = waypointList[realWpIndex].transform;
        Vector3 realPlayerPos = transform.position;
        realPlayerPos.y = wpTrans.transform.position.y;
        float dist = Vector3.Distance(wpTrans.transform.position, realPlayerPos);
        return dist;
    }
	
	/// <summary>
	/// Returns +1 when targetDir lies to the right of fwd about up, −1 when it lies to the left,
	/// and 0 when the two are collinear. For example, Cross(forward, right) is up, so a target to
	/// the right gives 1.
	/// </summary>
	private float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) {
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(perp, up);
		
		if (dir > 0.0f) {
			return 1.0f;
		} else if (dir < 0.0f) {
			return -1.0f;
		} else {
			return 0.0f;
		}
	}
}
