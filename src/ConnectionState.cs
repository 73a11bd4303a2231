/*
 * Five connection stages, numbered 0 to 4 by declaration order.
 */
using UnityEngine;

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication,
}
