/*
 * Horizontal drags turn target about its local y axis, and vertical drags move the camera up or
 * down between two limit transforms. After each move the camera is re-aimed at lookAtPos. A drag
 * counts only if it began inside a screen rectangle computed once in Awake. The handlers join
 * ScenceTouchTrigger's static drag events while enabled and leave them on disable, so a disabled
 * preview gets no input.
 */
using UnityEngine;

/// <summary>
/// the Component created just do one thing: 
/// A. only can rotate around this point, add limitation of highest point and lowest point
/// B: Camera rotate to see
/// </summary>
public class Target3DPreview : MonoBehaviour {
    public Transform highLimit;
    public Transform lowLimit;
    public Camera cmr;
    public Transform target;
    public Transform lookAtPos;
    public Vector2 center;
    public Vector4 percent;
    private Rect touchRect;
    private bool touchAvailability;
    public float horizontalAngle;
    private float verticalPos;
    public float rotateFactor = 1f;
    public float cmrFactor = 1f;

    /// <summary>
    /// Width and height are screen fractions from percent.z and percent.w, with height also scaled
    /// by GameManager.camScaleHeight; the rect is then centered on the screen point given by the
    /// center fractions.
    /// </summary>
    private Rect GetScreenRect{
        get{
            // from left all calculate
            float x = Screen.width * percent.x;
            float y = Screen.height * percent.y * GameManager.camScaleHeight;
            float width = Screen.width * percent.z;
            float height = Screen.height * percent.w * GameManager.camScaleHeight;
            return new Rect (x, y, width, height) {
                center = new Vector2(Screen.width * center.x, Screen.height * center.y)
            };
        }
    }

    void Awake(){
        // Computed once, so the rect does not follow later screen-size changes.
        touchRect = GetScreenRect;
    }

    void OnEnable(){
        ScenceTouchTrigger.onDragStartEvt += OnFingerDragStart;
        ScenceTouchTrigger.onDragingEvt += OnFingerDrag;
    }
    void OnDisable(){
        ScenceTouchTrigger.onDragStartEvt -= OnFingerDragStart;
        ScenceTouchTrigger.onDragingEvt -= OnFingerDrag;
    }
    void OnFingerDragStart(){
        Vector2 touchPos = ScenceTouchTrigger.TouchPosition;
        // Decided at drag start and kept for the whole drag, even if the finger leaves the rect.
        touchAvailability = touchRect.Contains(touchPos);        
    }
    void OnFingerDrag(Vector2 deltaPos){
        if (touchAvailability) {
            Vector3 pos = cmr.transform.position;
            {
                // 640 means the least permit resolution. 
                verticalPos = cmr.transform.position.y - deltaPos.y* cmrFactor* (640f/Screen.height);
                if(verticalPos > highLimit.position.y){
                    verticalPos = highLimit.position.y; 
                }else if(verticalPos < lowLimit.position.y){
                    verticalPos = lowLimit.position.y;
                }
                cmr.transform.position = new Vector3 (pos.x, verticalPos, pos.z);

                // Without re-aiming, the camera would keep its old rotation and drift off the look
                // point.
                Quaternion q = Quaternion.LookRotation (lookAtPos.position - cmr.transform.position);
			    cmr.transform.rotation = q;
            }
            {
                Vector3 eular = target.localEulerAngles;

                // rorate around y axis
                float angle = target.localEulerAngles.y - deltaPos.x * rotateFactor* (1136f/Screen.width);
                angle = angle % 360;
                target.localEulerAngles = new Vector3(eular.x, angle, eular.z);
            }
        }
    }
}
