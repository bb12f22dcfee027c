/// <summary>
/// Base for queued guide handlers: AddPlan queues work, ProcessInstance drains it, and HavePlan
/// defaults to false.
/// </summary>
public abstract class EventInstance
{
    public abstract void ProcessInstance();
    public abstract void ProcessInstance(object args);
    public abstract void AddPlan(object gPara);

    public virtual bool HavePlan { get { return false; } }
}
