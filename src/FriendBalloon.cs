/*
 * Floating balloon that marks a friend in endless mode. ShowBalloon activates it beside a
 * waypoint, turns it toward the waypoint, starts an endless bob and puts the friend's face on the
 * balloon's second material. The first player contact spawns one hit effect, and leaving the
 * trigger hides the balloon after three seconds and stops its tweens.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;
using PathologicalGames;

public class FriendBalloon : MonoBehaviour
{

    public MeshRenderer balloonRenderer;

    private bool _isTriggered;

    private Material _faceMat;

    // Use this for initialization
    void Start()
    {
        if (_faceMat == null)
        {
            // materials[1] is the face slot; Renderer.materials gives this renderer its own
            // material instances, so face changes do not reach other balloons.
            _faceMat = balloonRenderer.materials[1];
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowBalloon(FriendEndlessInfo friendInfo, Transform wp)
    {
        gameObject.SetActive(true);

        // One unit up and one unit to the waypoint's left; lookDir then points back at the
        // waypoint with its vertical part removed, so the balloon stays upright.
        transform.position = wp.position + 1.0f * Vector3.up + (-1.0f) * wp.right;
        Vector3 lookDir = wp.position - transform.position;
        lookDir.y = 0;
        Quaternion lookRotation = Quaternion.LookRotation(lookDir);
        transform.rotation = lookRotation;

        _isTriggered = false;
        float height = transform.position.y;
        
        // Earlier tweens are killed first so repeated calls do not stack bob loops; height is read
        // after placement, so the bob goes from y to y+0.5 and back each second.
        transform.DOKill();
        transform.DOMoveY(height + 0.5f, 1.0f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        
        // playerIcon has the form type|name; an empty value is replaced with a default, which is
        // written back into friendInfo.
        if(string.IsNullOrEmpty(friendInfo.playerIcon)){
            friendInfo.playerIcon = "0|5";
        }
        string[] spt= friendInfo.playerIcon.Split(new char[]{'|'});
        if (_faceMat == null)
        {
            _faceMat = balloonRenderer.materials[1];
        }
        // The first part must parse as an integer and a '|' must be present, otherwise Parse or
        // spt[1] throws.
        int type = int.Parse(spt[0]);
        string mapname = spt[1];
        // Type 0 loads a bundled face texture named by the second part; any other type passes the
        // name and player id to HeadPicManager.
        if (type == 0)
        {
            Texture tex = Resources.Load("Obstacle/Textures/balloon_face_" + mapname) as Texture;
            _faceMat.SetTexture("_MainTex", tex);
        }
        else
        {
            HeadPicManager.getInstance().ShowHeadPic(_faceMat, mapname, friendInfo.playerId);
        }
    }


    void OnTriggerEnter(Collider other)
    {
        if (_isTriggered)
        {
            return;
        }

        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            Transform eff = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn(DalsarexConstant.PREFAB_EFFECT_CHECK_POINT_HIT_NAME, transform.position, UnityEngine.Quaternion.identity);
            eff.position = transform.position;
            eff.gameObject.SendMessage("PlayEffect");

            // Reset only by ShowBalloon, so the hit effect plays once per showing.
            _isTriggered = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            StartCoroutine(HideCoroutine());
        }
    }

    IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(3.0f);

        // Deactivated first, then DOKill stops the bob so the next ShowBalloon starts fresh.
        gameObject.SetActive(false);


        transform.DOKill();
    }
}
