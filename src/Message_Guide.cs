/*
 * Posts a completed guide stage to the server, and when the server replies it records the received
 * stage in lastPushStage and advances the rookie guide to that stage.
 */
using System.Collections;

public static class Message_Guide
{
  public static int lastPushStage;
  public static void SaveGuideStage(int guideStage)
  {
    Hashtable hashHead = MessageUtil.PackHashMessageBase(CmdConstant.GuideComplete);
    hashHead.Add("guideStage", guideStage);
    HttpClient.getInstance().post(hashHead);
  }

  public static void OnGuideStageRcv(Notification notify)
  {
    ByteMessage bm = notify.GetBm();
    int curStage = bm.readInt();
    lastPushStage = curStage;
    RookieGuideManager.Instance.PushNextGuideStage(curStage);
  }
}
