/*
 * When the local player enters this trigger volume, sets the camera leader's height and the
 * player's boardHeight from a reference point, which is either this object's position or its
 * parent's.
 */
using System;
using UnityEngine;

public class BoardCamTrigger : MonoBehaviour
{
    //用来修改摄像机视点Y坐标。

    public float fixLeaderPosY = 0.8f;

    public bool isParentBaseHeight;
    public float fixBoardHeight;

    private BoxCollider _boxCollider;

	// Use this for initialization
	void Start ()
	{
	    // Putting the collider into trigger mode lets OnTriggerEnter fire instead of a physical
	    // collision.
	    _boxCollider = GetComponent<BoxCollider>();
	    if (_boxCollider != null)
	    {
            _boxCollider.isTrigger = true;
	    }
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            var goName = other.gameObject.name;
            // The object's name must hold an integer after the first underscore; for example,
            // "Player_3" gives 3, and any other form throws.
            var dataIndex = int.Parse(goName.Split('_')[1]);
            var player = other.gameObject.GetComponent<PlayerController>();

            if (player.isPlayer)
            {
                Vector3 heightPos;
                if (isParentBaseHeight)
                {
                    heightPos = transform.parent.position;
                }
                else
                {
                    heightPos = transform.position;
                }
                

                // The point is converted into the camera leader's local space, so only its
                // relative height is used.
                Vector3 dPos = RaceScene.getInstance().cameraLeaderController.transform.InverseTransformPoint(heightPos);
                RaceScene.getInstance().cameraLeaderController.SetCamLeaderPos(new Vector3(0f, dPos.y + fixLeaderPosY, 0f));

                player.boardHeight = heightPos.y + fixBoardHeight;
            }


        }
    }
}
