/*
 * Copies its inspector settings into static fields during Awake so code holding no reference to
 * this component can read them, then resets the connection flag and calls the game manager and
 * socket client instance getters.
 */
using UnityEngine;

public class MainMenuCtrl : MonoBehaviour {

    public Transform offsetTrans;
    public bool skipGuide;
    public static bool BSkipGuide;

    public static bool OnConnectSuccess = false;

    public int testGuideStage = -1;
    public static int TestGuideStage;

    public int[] manualUnlockId;

    public static int[] ManualUnlockId;

    void Awake()
    {
        BSkipGuide = skipGuide;
        TestGuideStage = testGuideStage;
        ManualUnlockId = manualUnlockId;

        GameManager.getInstance();
        OnConnectSuccess = false;
        SocketClient.GetInstance();
        LadderRivalInfo testObj = new LadderRivalInfo(1);
    }

    void OnDestroy()
    {

    }

    void Update()
    {

    }

    void InitApp()
    {

    }

    void OnEnable()
    {
    }
}
