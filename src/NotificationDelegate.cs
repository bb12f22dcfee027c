/// <summary>
/// Handler signature taking one Notification and returning nothing.
/// </summary>
public delegate void OnNotificationDelegate(Notification note);
