/*
 * Turns Unity touch input into per-frame gesture events (touch down, touch up, drag start,
 * dragging, drag end, click and double click), published as static events. On each Update, the
 * first touch is read, or the mouse buttons in mouse mode, and the raw phase is recorded into a
 * ten-slot list of gesture types. UpdateTriggerEvt then advances the shared TouchElement state and
 * adds drag and click gestures to that list. UpdateEvtTrigger fires the event for every recorded
 * slot in recording order. The instance that last ran Awake is kept in a static field, and the
 * static properties read its touch state, so they need an awoken instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class ScenceTouchTrigger : MonoBehaviour
{
    
    #region public property
    /// <summary>
    /// Gesture kinds recorded into iTypes for one frame; UpdateEvtTrigger fires nothing for
    /// default, stationary or SimplePin.
    /// </summary>
    public enum ScenceTouchType
    {
        TouchType_default,
        TouchType_OneTouchDown,
        TouchType_OneTouchUp,
        TouchType_OneTouchStationary,
        TouchType_DragStorage,
        TouchType_DragStartUp,
        TouchType_OneDraging,
        TouchType_OneDragEnd,
        TouchType_SimpleClick,
        TouchType_DoubleClick,
        TouchType_SimplePin,
    }

    public enum MoveType
    {
        MType_Static,
        MTyp_Move,
    }

    #endregion


    #region message declare
    /// <summary>
    /// Position events receive TouchPosition, except onDragingEvt, which receives the frame's
    /// movement delta.
    /// </summary>
    public delegate void MsgTouchNormalPosHandler(Vector2 deltaPos);
    public static event MsgTouchNormalPosHandler onClickEvt;
    public static event MsgTouchNormalPosHandler onTouchDownEvt;
    public delegate void MsgTouchNormalEvtHandler();
    public static event MsgTouchNormalEvtHandler onDragStartEvt;
    public static event MsgTouchNormalEvtHandler onDragEndEvt;
    public static event MsgTouchNormalPosHandler onTouchUpEvt;
    public static event MsgTouchNormalPosHandler onDragingEvt;
    public static event MsgTouchNormalPosHandler onDoudleClickEvt;
    public static event MsgTouchNormalEvtHandler onDragStorageEvt;
    #endregion

    #region private field
    /// <summary>
    /// Set to the last instance whose Awake ran; ResetTriggerData and all static properties go
    /// through it.
    /// </summary>
    private static ScenceTouchTrigger clientTouch = null;

    private int mWidth; //Screen.width
    private int mHeight; //Screen.height
    private bool mUseMouse = false;
    private bool mUsePhone = false;
    private int mfingerSelection = 1;
    private TouchElement mCurTouch;
    /// <summary>
    /// Per-touch-id state, created on demand by GetTouchEle and dropped by RemoveTouchEle.
    /// </summary>
    private Dictionary<int, TouchElement> mPhoneTouchDict;
    
    private static TouchElement currentTouch;  
    /// <summary>
    /// A frame delta whose sqrMagnitude is at or below this counts as no movement.
    /// </summary>
    private float moveDefine = 0.001f;  
    /// <summary>
    /// Drag and click limits are in screen pixels and are squared in UpdateTriggerEvt before
    /// comparing with sqrMagnitude; mouse values apply when mUseMouse is set, touch values
    /// otherwise.
    /// </summary>
    private float mouseDragMoveDefine = 4.0f;
    private float touchDragMoveDefine = 10.0f;
    private float mouseClickMoveDefine = 10.0f;
    private float touchClickMoveDefine = 40.0f;
    /// <summary>
    /// A click within this many seconds of the previous click also counts as a double click; a
    /// press held clickRemainMaxDefine seconds or longer is not a click.
    /// </summary>
    private float  twoClickDetlaTimeDefine=0.35f; 
    private float  clickRemainMaxDefine=2.0f;
    #endregion

    #region properties
    public static ScenceTouchTrigger ClientTouch
    {
        get
        {
            return clientTouch;
        }
    }
    #endregion

    #region public function
    /// <summary>
    /// Clears the single-click flag and the touch state, and enables or disables the component,
    /// which stops its Update while canDo is false; does nothing before any instance has awoken.
    /// </summary>
    public static void ResetTriggerData(bool canDo)
    {
        if (clientTouch != null)
        {
            flagSingleClick = false;
            clientTouch.enabled = canDo;
            TouchElement touchEle = clientTouch.mCurTouch;
            touchEle.crtTouchType = TouchStateType.TouchDefault;
            touchEle.deltaDist = Vector2.zero;
            touchEle.lastClickTime = 0.0f;
        }
    }
    #endregion

    #region private function

    /// <summary>
    /// awake of monoBehabiur
    /// </summary>
    private void Awake()
    {
        clientTouch = this;
        mWidth = Screen.width;
        mHeight = Screen.height;

        mCurTouch= new TouchElement();
        mCurTouch.crtTouchType = TouchStateType.TouchDefault;
        mCurTouch.deltaDist = Vector2.zero;
        mCurTouch.lastClickTime = 0.0f;


        mCurTouch = new TouchElement();
        mCurTouch.crtPos = Vector2.zero;
        mCurTouch.lastPos = Vector2.zero;


        // Only Awake assigns these two flags, so Update always takes the touch path.
        mUseMouse = false;
        mUsePhone = true;

        float tmpMouseX =Input.mousePosition.x;
        float tmpMouseY = Input.mousePosition.y;

        // Ten slots hold the gesture types recorded in one frame; SetTouchFlagInit resets them
        // each frame.
        iTypes = new ScenceTouchType[10];
        // Subscribes the empty private handlers, so every event has at least one listener.
        EventStorage();
        mPhoneTouchDict = new Dictionary<int, TouchElement>();
    }

    /// <summary>
    /// start of monoBehabiur
    /// </summary>
    void Start()
    {

    }

    /// <summary>
    /// update of monoBehabiur
    /// </summary>
    void Update()
    {
        // Input is read first so iTypes is filled before UpdateEvtTrigger dispatches it in the
        // same frame.
        if (mUseMouse)
        {
            ProcessMouseClick();
        }
        else if (mUsePhone)
        {
            processPhoneTouch();
        }
        UpdateEvtTrigger();

    }

    /// <summary>
    /// process trigger event
    /// </summary>
    void UpdateEvtTrigger()
    {
        // flagPauseOption ends the frame true only when a touch-down slot is not followed by a
        // dragging or touch-up slot in the same frame.
        flagPauseOption = false;
        Vector2 pos = TouchPosition;
        // Slots are dispatched in recording order; unused slots hold TouchType_default and fire
        // nothing.
        foreach (ScenceTouchType type in iTypes)
        {
            switch (type)
            {
                case ScenceTouchType.TouchType_SimpleClick:
                    if (onClickEvt != null)
                        onClickEvt(pos);
                    break;
                case ScenceTouchType.TouchType_OneTouchDown:
                    flagPauseOption = true;
                    if (onTouchDownEvt != null)
                        onTouchDownEvt(pos);
                    break;
                // Dragging listeners get FrameDeltaDist, not the position; on the frame a drag
                // starts, this is the whole movement since touch down.
                case ScenceTouchType.TouchType_OneDraging:
                    flagPauseOption = false;
                    // Dragging
                    if (onDragingEvt != null)
                        onDragingEvt(FrameDeltaDist);
                    break;
                case ScenceTouchType.TouchType_OneTouchUp:
                    flagPauseOption = false;
                    if (onTouchUpEvt != null)
                        onTouchUpEvt(pos);
                    break;
                case ScenceTouchType.TouchType_OneDragEnd:
                    if (onDragEndEvt != null)
                        onDragEndEvt();
                    break;
                case ScenceTouchType.TouchType_SimplePin:
                    break;
                case ScenceTouchType.TouchType_DragStorage:
                    if (onDragStorageEvt != null)
                        onDragStorageEvt();
                    break;
                case ScenceTouchType.TouchType_DragStartUp:
                    if (onDragStartEvt != null)
                        onDragStartEvt();
                    break;
                case ScenceTouchType.TouchType_DoubleClick:
                    if (onDoudleClickEvt != null)
                        onDoudleClickEvt(pos);
                    break;
                default:
                    break;
            }
        }

    }


    /// <summary>
    /// Current Touch info
    /// </summary>
    public static TouchStateType CurrentTouchType
    {
        get
        {
            return clientTouch.mCurTouch.crtTouchType;
        }
    }

    public static Vector2 TouchPosition
    {
        get
        {
            return clientTouch.mCurTouch.crtPos;
        }
    }

    public static Vector2 FrameDeltaDist
    {
        get
        {
            return clientTouch.mCurTouch.deltaDist;
        }
    }

    public static Vector2 TotalDeltaDist
    {
        get
        {
            return clientTouch.mCurTouch.deltaTotal;
        }
    }
    public static bool FlagPressOpertion
    {
        get
        {
            return flagPauseOption; ;
        }
    }

    /// <summary>
    /// Set when a click is recognised and cleared by SetTouchFlagInit at the start of the next
    /// input frame, so it stays true for one frame.
    /// </summary>
    public static bool FlagSingleClick
    {
        get
        {
            return flagSingleClick;
        }
    }
    #endregion

    #region event storage
    /// <summary>
    /// register events
    /// </summary>
    private void EventStorage()
    {
        onClickEvt += OnClick;
        onDragStartEvt += OnDragStart;
        onDragingEvt += OnDragging;
        onDragEndEvt += OnDragEnd;
        onTouchDownEvt += OnTouchDown;
        onTouchUpEvt += OnTouchUp;
        onDragStorageEvt += OnDragStorage;
        onDoudleClickEvt += OnDoubleClick;
    }

    private void OnClick(Vector2 pos)
    {
    }
    private void OnDragStart()
    {
    }
    private void OnDoubleClick(Vector2 pos)
    {
    }
    private void OnDragging(Vector2 pos)
    {
    }
    private void OnDragEnd()
    {
    }
    private void OnTouchDown(Vector2 pos)
    {
    }


    private void OnTouchUp(Vector2 pos)
    {
    }
    private void OnDragStorage()
    {
    }
    #endregion

    //---------------------------------------<<

    static bool flagPauseOption = false;
    static bool flagSingleClick = false;
    private MoveType moveType = MoveType.MType_Static; // Î´¶¯ / ÒÆ¶¯
    private ScenceTouchType[] iTypes;
    private int iTypesIndex = 0;
    /// <summary>
    /// Runs at the start of each input frame, clearing the click flag, the move type and all ten
    /// slots, so nothing from the previous frame is dispatched again.
    /// </summary>
    private void SetTouchFlagInit()
    {
            flagSingleClick = false;
            moveType = MoveType.MType_Static;    //¾²Ö¹
            for (int i = 0; i < 10; i++)
            {
                iTypes[i] = ScenceTouchType.TouchType_default;
            }
            iTypesIndex = 0;
   }

    /// <summary>
    /// Returns the element for a touch id, creating and storing one marked touchBegin on first
    /// request.
    /// </summary>
    private TouchElement GetTouchEle(int touchId)
    {
        if (!mPhoneTouchDict.ContainsKey(touchId))
        {
            TouchElement pTE = new TouchElement();
            pTE.touchBegin = true;
            mPhoneTouchDict.Add(touchId, pTE);
        }
        return mPhoneTouchDict[touchId];
    }

    private void RemoveTouchEle(int touchId)
    {
        mPhoneTouchDict.Remove(touchId);
    }

    #region////////////////////mobile touch
    /// <summary>
    /// process touch of iphone or android
    /// </summary>
    private void processPhoneTouch()
    {
        SetTouchFlagInit();
        int tc = Input.touchCount;
        // With no touch, position and delta are zeroed and no gesture is recorded, so
        // UpdateEvtTrigger fires nothing this frame.
        if (Input.touchCount == 0)
        {
            ReCalFrameTouchDelta();
            return;
        }

		// Only the first touch is tracked; other fingers are ignored.
		Touch curTouch = Input.touches[0];

        Vector3 touchPos = curTouch.position;
        bool justPressDown = (curTouch.phase == TouchPhase.Began);
        bool justPressUp = curTouch.phase == TouchPhase.Ended || curTouch.phase == TouchPhase.Canceled;
        bool justPress = curTouch.phase == TouchPhase.Moved || curTouch.phase == TouchPhase.Stationary;
        // Delta is the move from the previous frame's position; on Began it is forced to zero
        // because crtPos still holds the earlier touch's position or zero.
        mCurTouch.deltaDist = justPressDown ? Vector2.zero : curTouch.position - this.mCurTouch.crtPos;
        mCurTouch.crtPos = touchPos;

        // The stationary slot is recorded before the phase slot; a Began frame, whose delta is
        // zero, records stationary and then touch down.
        if (mCurTouch.deltaDist.sqrMagnitude <= moveDefine)
        {
            SetTouchType(ScenceTouchType.TouchType_OneTouchStationary);
        }

        if (justPressDown)
        {
            this.SetTouchType(ScenceTouchType.TouchType_OneTouchDown);
        }
        else if(justPressUp)
        {
            this.SetTouchType(ScenceTouchType.TouchType_OneTouchUp);
        }
        else if (justPress)
        {
            this.SetTouchType(ScenceTouchType.TouchType_SimplePin);
        }

        // currentTouch points at mCurTouch only during UpdateTriggerEvt; the ReCalFrameTouch
        // helpers use it and must only run inside that call.
        currentTouch = mCurTouch;
        UpdateTriggerEvt(justPressDown, justPressUp);
        currentTouch = null;
    }
    #endregion

    #region////////////////////mouse simulate touch

    /// <summary>
    /// process touch of mouse
    /// </summary>
    private void ProcessMouseClick()
    {
        SetTouchFlagInit();
        ReCalFrameTouchDelta();
        int mouseButtton = 0;
        bool bPress = false;
        bool bPressDown = false;
        bool bPressUp = false;
        bool bMove = mCurTouch.deltaDist.sqrMagnitude > moveDefine;
        moveType = bMove ? MoveType.MTyp_Move : MoveType.MType_Static;
        if (!bMove)
        {
            SetTouchType(ScenceTouchType.TouchType_OneTouchStationary);
        }

        // Buttons 0 and 1 are both checked; below, a down on either wins over a held button, which
        // wins over a release.
        for (mouseButtton = 0; mouseButtton < 2; ++mouseButtton)
        {
            if (Input.GetMouseButtonDown(mouseButtton))
            {
                bPressDown = true;
                bPress = true;
            }
            else if (Input.GetMouseButton(mouseButtton))
            {
                bPress = true;
            }
            else if (Input.GetMouseButtonUp(mouseButtton))
            {
                bPressUp = true;
            }
        }


        if (bPressDown)
        {
            this.SetTouchType(ScenceTouchType.TouchType_OneTouchDown);
        }
        else if (bPressUp)
        {
            this.SetTouchType(ScenceTouchType.TouchType_OneTouchUp);
        }
        else if (bPress)
        {
            this.SetTouchType(ScenceTouchType.TouchType_SimplePin);
        }

        currentTouch = mCurTouch;
        UpdateTriggerEvt(bPressDown, bPressUp);
        currentTouch = null;
    }
    #endregion

    #region////////////////////touch handle
    /// <summary>
    /// set touch type when frame process
    /// </summary>
    /// <param name="type">Type.</param>
    private void SetTouchType(ScenceTouchType type)
    {
        iTypes[iTypesIndex] = type;
        iTypesIndex++;
    }
    #endregion

    #region touch process function
    /// <summary>
    /// update trigger
    /// </summary>
    /// <param name="justPressDown"></param>
    /// <param name="justPressUp"></param>
    private void UpdateTriggerEvt(bool justPressDown, bool justPressUp)
    {

        // Limits are squared once here so they compare with sqrMagnitude without square roots;
        // touch drag 10 becomes 100 and touch click 40 becomes 1600.
        float dragMoveDefine = mUseMouse ? mouseDragMoveDefine : touchDragMoveDefine;
        float clickMoveDefine = mUseMouse ? mouseClickMoveDefine : touchClickMoveDefine;
        dragMoveDefine *= dragMoveDefine;
        clickMoveDefine *= clickMoveDefine;
        bool flagEnter = false;
        {
            // A new press restarts tracking: state Begin, accumulated movement zero, click still
            // possible, start time now.
            if (justPressDown)
            {
                ReCalFrameTouchStart();
            }
            else if (currentTouch.crtTouchType == TouchStateType.TouchBegin || currentTouch.crtTouchType == TouchStateType.TouchDraging)
            {

                // Movement accumulates into deltaTotal only while a press is in Begin or Dragging
                // and the finger moved this frame.
                if (currentTouch.deltaDist.sqrMagnitude > 0.0f)
                {

                    currentTouch.deltaTotal += currentTouch.deltaDist;
                    float len = currentTouch.deltaTotal.sqrMagnitude;
                    if (currentTouch.crtTouchType == TouchStateType.TouchBegin)
                    {
                        // Example on touch: frame deltas (3,4) then (6,8) give deltaTotal (9,12),
                        // sqrMagnitude 225 > 100, so the drag starts on the second frame; before
                        // that, each moving frame records DragStorage.
                        if (len > dragMoveDefine)
                        {
                            flagEnter = true;
                            // Switching to Dragging also replaces this frame's delta with the
                            // whole accumulated movement, so in the example the first drag frame
                            // reports (9,12) rather than (6,8).
                            ReCalFrameTouchDrag();
                        }
                        else
                        {
                            SetTouchType(ScenceTouchType.TouchType_DragStorage);
                        }
                    }
                    // Not an else: after the switch above, the same frame records DragStartUp
                    // followed by OneDraging.
                    if (currentTouch.crtTouchType == TouchStateType.TouchDraging)
                    {
                        if (flagEnter)
                        {
                            SetTouchType(ScenceTouchType.TouchType_DragStartUp);
                        }
                        SetTouchType(ScenceTouchType.TouchType_OneDraging);
                        // Once total movement exceeds the click limit (1600 squared on touch, 100
                        // with mouse), the press can no longer become a click; this test only runs
                        // while dragging.
                        if (currentTouch.clickCondition && len > clickMoveDefine)
                        {
                            currentTouch.clickCondition = false;
                        }
                    }
                }
            }

            // The release is handled after the movement step, so the last frame's motion is still
            // counted before the state resets to default.
            if (justPressUp)
            {
                 TouchStateType oldType = currentTouch.crtTouchType;
            	 ReCalFrameTouchEnd();
                // Drag end is reported only when the press had reached Dragging.
                if (oldType == TouchStateType.TouchDraging)
                {
                    SetTouchType(ScenceTouchType.TouchType_OneDragEnd);
                }
				float timeNow = RealTime.time;
                float deltaTime = timeNow - currentTouch.touchStartTime;
                // A click needs a press shorter than 2 seconds that never passed the click limit;
                // touch down at 10.0 and up at 10.3 with little movement is a click.
                if (deltaTime < clickRemainMaxDefine && currentTouch.clickCondition)
                {
                    flagSingleClick = true;
                    SetTouchType(ScenceTouchType.TouchType_SimpleClick);
                    // A lastClickTime of zero means no earlier click; with a previous click at 9.8
                    // and now 10.1, 9.8 + 0.35 > 10.1, so DoubleClick is recorded after
                    // SimpleClick.
                    if (currentTouch.lastClickTime > 0.0f && currentTouch.lastClickTime + twoClickDetlaTimeDefine > timeNow)
                    {
                        SetTouchType(ScenceTouchType.TouchType_DoubleClick);
                    }
                    currentTouch.lastClickTime = timeNow;
                }
            }
        }
    }

    /// <summary>
    /// Zeros the frame delta and position; used when no touch is down and at the start of each
    /// mouse frame.
    /// </summary>
    private void ReCalFrameTouchDelta()
    {
        mCurTouch.deltaDist = Vector2.zero;
        mCurTouch.crtPos = Vector2.zero;
    }

    private void ReCalFrameTouchStart()
    {
        currentTouch.crtTouchType = TouchStateType.TouchBegin;
        currentTouch.deltaTotal = Vector2.zero;
        currentTouch.clickCondition = true;
        currentTouch.touchStartTime = RealTime.time;
    }

    private void ReCalFrameTouchDrag()
    {
        currentTouch.crtTouchType = TouchStateType.TouchDraging;
        currentTouch.deltaDist = currentTouch.deltaTotal;
    }


    private void ReCalFrameTouchEnd()
    {
        currentTouch.crtTouchType = TouchStateType.TouchDefault;
    }
    #endregion
    private void LateUpdate()
    {
       
    }
}



/// <summary>
/// Mutable per-touch state shared by the processing steps: current and previous position, frame and
/// accumulated movement, press start and last click times, the state, and whether the press may
/// still be a click.
/// </summary>
public class TouchElement
{

    public Vector2 crtPos;
    public Vector2 lastPos;
    public bool touchBegin = false;
    public Vector2 deltaDist;
    public float touchStartTime;
    public float lastClickTime;
    public TouchStateType crtTouchType;
    public bool clickCondition;
    public Vector2 deltaTotal;
}
