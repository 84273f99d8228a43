/// <summary>
/// Connection states. DISCONNECT is zero, so it is also default(SOCKET_STATE).
/// </summary>
public enum SOCKET_STATE
{
    DISCONNECT = 0,
    CONNECTING,
    CONNECTED
}
