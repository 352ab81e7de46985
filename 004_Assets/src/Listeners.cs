using UnityEngine;

/// <summary>
/// The round trip of a ping in milliseconds, or positive infinity when it failed.
/// </summary>
public delegate void PingListener(float pingTime);

public delegate void NetListener(object data);

public delegate void AsyncOperationListener(AsyncOperation operation);
