// Stand-in for the China Mobile (CM10086) billing Unity plug-in. No SMS and no payment: DoBilling answers NOT PAID
// ("<billingIndex>|2", failed) on the next frame to the named GameObject method. Only a test may make it pay, by
// setting TestPays, which then answers "<billingIndex>|1". ExitWithUI has no dialog and answers "1" (exit confirmed).
using UnityEngine;

public class CmBillingAndroid
{
    public static bool TestPays = false;

    private static readonly CmBillingAndroid instance = new CmBillingAndroid();

    public static CmBillingAndroid Instance { get { return instance; } }

    public void InitializeApp() { }

    public void DoBilling(bool useSms, bool isRepeated, string billingIndex, string cpParam, string gameObject, string method)
    {
        Answer(gameObject, method, billingIndex + "|" + (TestPays ? "1" : "2"));
    }

    public void ExitWithUI(string gameObject, string method)
    {
        Answer(gameObject, method, "1");
    }

    private static void Answer(string gameObject, string method, string result)
    {
        lock (Engine.MainThread)
            Engine.MainThread.Enqueue(() =>
            {
                GameObject target = GameObject.Find(gameObject);
                if (target != null) target.SendMessage(method, result);
            });
    }
}
