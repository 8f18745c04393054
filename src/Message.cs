/// <summary>
/// Signature of handlers that receive a dispatched Notification.
/// </summary>
public delegate void DelMessageHandle(Notification notify);
