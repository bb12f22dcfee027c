using UnityEngine.EventSystems;

/// <summary>
/// One listener entry of a SingleUIResponse: the trigger type it answers to, and its invocation.
/// </summary>
public interface EventOutLine
{
    EventTriggerType GetType();

    void Invoke();
}
