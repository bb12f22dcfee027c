/*
 * Shows the friend whose endless-run distance the local player is chasing, with a live gap label.
 * The first UpdateInfo fills the card at once; later calls play a passing animation and a particle
 * burst, then refresh the card after a 1.6-second wait. Update stops refreshing the distance while
 * that animation plays. At other times it rewrites the label only when the computed gap changes,
 * so the string is not rebuilt every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class UIEndlessFriendInfo : MonoBehaviour {
    public UIPlayerIconItem imgFriendIcon;
    public Text labelFriendName;
    public Text labelDistance;
    public Animator iconAnimator;
    public Animator penguinAnimator;
    public ParticleSystem penguinEffect;

    FriendEndlessInfo _friendInfo;

    float _dist;

    /// <summary>
    /// True from the start of the passing animation until DoUpdateInfo runs.
    /// </summary>
    bool _isPlaying;
    
    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {
        if (_friendInfo != null && !_isPlaying){
            // The gap is the friend's distance minus the local player's, so it is positive while
            // the friend is ahead.
            float newDist = uGUIPlayTool.GetFloatPrecision(_friendInfo.distance - RaceManager.getInstance().yourRacePlayerInfo.distance.GetValue(), 2);
            if (newDist != _dist) {
                labelDistance.text = newDist.ToString() + ConfigDataModel.getInstance().GetBpWordById("tip_meter");
                _dist = newDist;
            }
        }
    }

    public void UpdateInfo(FriendEndlessInfo friendInfo) {
        // Before any friend is set, the card updates instantly; after that, each change is treated
        // as passing someone and is animated first.
        if (_friendInfo == null) {
            _friendInfo = friendInfo;
            DoUpdateInfo(friendInfo);
        }
        else {
            _friendInfo = friendInfo;
            penguinAnimator.Play("UI_qiedonghua");
            iconAnimator.Play("UI_chaoyuewanjia");
            penguinEffect.Play();
            _isPlaying = true;
            StartCoroutine(UpdateInfoCoroutine(friendInfo));
        }
        
    }

    IEnumerator UpdateInfoCoroutine(FriendEndlessInfo friendInfo) {
        // Holds the old card on screen while the passing animation plays.
        yield return new WaitForSeconds(1.6f);
        DoUpdateInfo(friendInfo);
    }

    void DoUpdateInfo(FriendEndlessInfo friendInfo) {
        // A null friend makes the card show the local player's own icon and name with the
        // new-record text.
        if (friendInfo == null) {
            imgFriendIcon.SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, GameManager._Player.GetVipLv());
            if (GameManager.publisher == Publisher.QQClient && imgFriendIcon.blueVipIcon != null) {
                imgFriendIcon.blueVipIcon.SetContent(QQBP.getInstance().QQUserInfo.blueVipInfo);
            }

            labelFriendName.text = RaceManager.getInstance().yourRacePlayerInfo.playerName;
            labelDistance.text = ConfigDataModel.getInstance().GetBpWordById("tip_new_record");
        }
        else {
            _friendInfo = friendInfo;
            imgFriendIcon.SetContent(_friendInfo.playerIcon, _friendInfo.playerId, _friendInfo.playerVip);

            if (GameManager.publisher == Publisher.QQClient && imgFriendIcon.blueVipIcon != null) {
                imgFriendIcon.blueVipIcon.SetContent(_friendInfo.blueVipInfo);
            }

            labelFriendName.text = _friendInfo.playerName.ToString();
            _dist = uGUIPlayTool.GetFloatPrecision(_friendInfo.distance - RaceManager.getInstance().yourRacePlayerInfo.distance.GetValue(),2);
            labelDistance.text = _dist.ToString() + ConfigDataModel.getInstance().GetBpWordById("tip_meter");
        }
        iconAnimator.Play("UI_chaoyuexinwanjia");
        // Clearing the flag lets Update resume the live distance refresh.
        _isPlaying = false;
    }
}
