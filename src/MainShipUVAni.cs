/*
 * Scrolls the "_alpha" texture's Y offset by deltaTime times scrollSpeed each frame until it
 * reaches offsetMax; for example, max 1 at speed 0.5 takes about 2 s. It then invokes the done
 * action once and disables itself.
 */
using UnityEngine;
using UnityEngine.Events;

public class MainShipUVAni : MonoBehaviour
{

    [SerializeField]
    private bool trigger;
    public float scrollSpeed;
    private float offset;
    private float offsetMax;

    UnityAction doneAction;


    public void StartUvAni(UnityAction doneAct, float uvOffsetMax,float scrollSpeed)
    {
        doneAction = doneAct;
        offsetMax = uvOffsetMax;
        this.scrollSpeed = scrollSpeed;
        trigger = true;
    }
    void Update()
    {
        if (trigger)
        {
            if (offset < offsetMax)
            {
                offset += Time.deltaTime * scrollSpeed;
                if (renderer)
                {
                    renderer.material.SetTextureOffset("_alpha", new Vector2(0, offset));
                }
            }
            else
            {
                trigger = false;
                BpUtil.DoAction(doneAction);
                enabled = false;
            }
        }
    }

 
}
