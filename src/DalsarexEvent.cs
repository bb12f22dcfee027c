/// <summary>
/// An event type plus its arguments; EventEquals matches when the types agree and the arguments'
/// ArgsEquals accepts the other's.
/// </summary>
public class DalsarexEvent
{
    public DalsarexEventType eventType;
    public IDalsarexEventArgs args;

    public DalsarexEvent(DalsarexEventType evtType)
    {
        eventType = evtType;
    }

    public bool EventEquals(DalsarexEvent gEvent)
    {
        return eventType == gEvent.eventType && args.ArgsEquals(gEvent.args);
    }
}
