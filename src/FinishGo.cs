/*
 * Finish-line scenery. Start prewarms the fireworks and hides the line animator. ActiveFinishLine
 * checks every three seconds until the local player is racing, then shows the line two seconds
 * later. FinishEffect plays the fireworks and the end animation state.
 */
using UnityEngine;
using System.Collections;

public class FinishGo : MonoBehaviour
{

    public Renderer finishRenderer1;
    public Renderer finishRenderer2;

    public GameObject fireworkGo;

    public Animator finishLineAnimator;

	// Use this for initialization
	void Start () {
        fireworkGo.SendMessage("PrewarmEffect");

        finishLineAnimator.gameObject.SetActive(false);

        // Called for its effect on the obstacle manager; any return value is not kept.
        ObstacleManager.getInstance().GetFinishGoSceneMat();
	}

    public void ActiveFinishLine()
    {
        StartCoroutine(DoActiveFinishLine());
    }

    IEnumerator DoActiveFinishLine() {
        while (true)
        {
            yield return new WaitForSeconds(3.0f);
            if (RaceManager.getInstance().yourRacePlayerInfo.IsRacing())
            {
                yield return new WaitForSeconds(2.0f);
                finishLineAnimator.gameObject.SetActive(true);
                break;
            }
        }
       
    }
	
    public void FinishEffect()
    {
        fireworkGo.SetActive(true);
        fireworkGo.SendMessage("PlayEffect");

        finishLineAnimator.Play("zhongdianEND");
    }

}
